/*
 * Implements INativeApp through DependencyService by working on the activity in
 * MainActivity.Instance. Its methods therefore need OnCreate to have run first.
 */
using Android;
using Android.Content.PM;
using Xamarin.Forms;

[assembly: Dependency(typeof(Intranet.Droid.NativeApp))]
namespace Intranet.Droid
{
    public class NativeApp : INativeApp
    {
        public string locationPermission()
        {
            if (MainActivity.Instance.CheckSelfPermission(Manifest.Permission.AccessFineLocation) == Permission.Granted)
            {
                return "authorized";
            }
            // The answer to the request comes later, so this call still reports unknown. A later
            // call reports authorized once the permission is granted.
            MainActivity.Instance.RequestPermissions(new[] { Manifest.Permission.AccessFineLocation }, 0);
            return "unknown";
        }

        public void closeApplication()
        {
            MainActivity.Instance.FinishAffinity();
        }

        public void getModelName()
        {
            GlobalElements.ModelName = "android";
        }
    }
}
