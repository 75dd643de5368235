/*
 * Drives the app through the phone program's typed commands and checks the printed screens. The
 * tests cover the empty login screen, field errors, login online and offline, the
 * forgotten-password page and a session kept across starts, plus TranslateExtension with no
 * platform. Each test gets its own PhoneRun, so its data folder and push token start fresh, and a
 * test that starts the phone twice shares them between starts.
 */
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static Intranet.Tests.PhoneRun;

namespace Intranet.Tests
{
    public class LoginTests
    {
        readonly PhoneRun phone = new PhoneRun();

        [Fact]
        public void FirstStartShowsTheEmptyLoginScreen()
        {
            string screen = LastScreen(phone.Start(""));
            Assert.StartsWith("== InicioView\nentry tbCorreo: \"\" default\nentry tbPass: \"\" default\nlabel: Entrar\n", screen);
        }

        [Fact]
        public void WrongFieldsAreListedInAnAlertAndTurnRed()
        {
            string output = phone.Start("tap gridLogin\ntype tbCorreo ana@\ntype tbPass s3cret\ntap gridLogin\n");
            Assert.Contains("alert: \nPosibles errores al cambiar el email y password:\n- email\n- Contraseña\n[OK]\n"
                + "== InicioView\nentry tbCorreo: \"\" #FFA94442\nentry tbPass: \"\" #FFA94442\n", output);
            // The second tap, made with only the email still invalid, lists just the email field.
            Assert.Contains("alert: \nPosibles errores al cambiar el email y password:\n- email\n[OK]\n", output);
        }

        [Fact]
        public void LoginOpensTheIntranetAndLoadsTheLoginPage()
        {
            string screen = LastScreen(phone.Start(Login));
            Assert.StartsWith("== IntranetWebView\nweb view: " + LoginUrl + "&IdDispositivo=" + phone.Token + "\nloading indicator: hidden\n", screen);
        }

        [Fact]
        public void LoginWithoutConnectionToastsAndStays()
        {
            string output = phone.Start("offline\n" + Login);
            Assert.Contains("toast: Parece que no tienes acceso a internet\n", output);
            Assert.StartsWith("== InicioView", LastScreen(output));
        }

        [Fact]
        public void ForgottenPasswordOpensTheRememberPage()
        {
            Assert.Contains("web view: " + Entornos.URL_RECORDAR_PASSWORD + "\n", LastScreen(phone.Start("tap btRecuperarPassword\n")));
        }

        [Fact]
        public void SavedSessionOpensTheIntranetOrFillsTheLoginScreenOffline()
        {
            // The quit makes the phone save Application.Properties in the data folder, and both
            // later starts read them back.
            phone.Start(Login + "quit\n");
            Assert.StartsWith("== IntranetWebView", LastScreen(phone.Start("")));
            string offline = LastScreen(phone.Start("", "--offline"));
            Assert.StartsWith("== InicioView\nentry tbCorreo: \"ana@example.com\" default\nentry tbPass: \"s3cret\" default\n", offline);
        }

        /// <summary>
        /// Platform services whose RuntimePlatform is "none" and whose other members return null.
        /// </summary>
        public class NoPlatform : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name == "get_RuntimePlatform" ? "none" : null;
        }

        [Fact]
        public void TranslateGivesAnUnknownKeyItself()
        {
            // Device.PlatformServices is static, so this test sets it in the xUnit process itself
            // rather than in a phone process.
            Device.PlatformServices = DispatchProxy.Create<IPlatformServices, NoPlatform>();
            Assert.Equal("Nada", new TranslateExtension { Text = "Nada" }.ProvideValue(null));
        }
    }
}
