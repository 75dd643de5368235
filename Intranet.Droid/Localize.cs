/*
 * Implements ILocalize for Android through Xamarin.Forms' DependencyService. GetCurrentCultureInfo
 * turns the Java default locale into a .NET CultureInfo, and SetLocale applies a culture to the
 * calling thread for both formatting and resource lookup.
 */
using System.Globalization;
using System.Threading;
using Xamarin.Forms;

[assembly: Dependency(typeof(Intranet.Droid.Localize))]
namespace Intranet.Droid
{
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            // Android names a locale es_ES; .NET wants es-ES.
            return new CultureInfo(Java.Util.Locale.Default.ToString().Replace("_", "-"));
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }
}
