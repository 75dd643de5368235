/*
 * Android's launcher activity. On creation it stores itself in the static Instance, which
 * NativeApp reads for permissions and closing. It then starts Xamarin.Forms and loads App.
 */
using Android.App;
using Android.OS;

namespace Intranet.Droid
{
    [Activity(Label = "Intranet", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
