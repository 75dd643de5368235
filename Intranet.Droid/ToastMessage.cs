/*
 * Implements IToastMessage through DependencyService. It shows the text as an Android toast on the
 * application context, so no activity is needed, and the two methods differ only in length.
 */
using Android.Widget;
using Xamarin.Forms;

[assembly: Dependency(typeof(Intranet.Droid.ToastMessage))]
namespace Intranet.Droid
{
    public class ToastMessage : IToastMessage
    {
        public void shortMessage(string mensaje)
        {
            Toast.MakeText(Android.App.Application.Context, mensaje, ToastLength.Short).Show();
        }

        public void longMessage(string mensaje)
        {
            Toast.MakeText(Android.App.Application.Context, mensaje, ToastLength.Long).Show();
        }
    }
}
