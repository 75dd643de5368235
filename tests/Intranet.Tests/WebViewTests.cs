/*
 * Follows the intranet web view after login, where each link command runs one navigation through
 * the phone's renderer. The tests check where that navigation leads: a failed load, an outside
 * link or document sent to the browser, addresses that end the session, and pushes that open an
 * address.
 */
using Xunit;
using static Intranet.Tests.PhoneRun;

namespace Intranet.Tests
{
    public class WebViewTests
    {
        const string Home = Entornos.URL_HOST_FULL;
        readonly PhoneRun phone = new PhoneRun();

        [Fact]
        public void LoadFailureClearsThePasswordAndAlerts()
        {
            // Going offline first makes the next load report Failure with an empty address.
            string output = phone.Start(Login + "offline\nlink " + Home + "/app/home\n");
            Assert.Contains("alert:  Error\nNo se puede mostrar, vuelva a intentarlo. Si el problema persiste contacte con el administrador.\n", output);
            Assert.StartsWith("== InicioView\nentry tbCorreo: \"ana@example.com\" default\nentry tbPass: \"\" default\n", LastScreen(output));
        }

        [Fact]
        public void OutsideLinkOpensInTheBrowser()
        {
            string output = phone.Start(Login + "link https://www.example.org/\n");
            // The outside address goes to the browser, while the web view stays on the login page
            // it already had.
            Assert.Contains("browser opens: https://www.example.org/\n== IntranetWebView\nweb view: " + LoginUrl + "&IdDispositivo=", output);
        }

        [Theory]
        [InlineData("/app/logout", "", null)]
        [InlineData("/app/login-failed", "ana@example.com", "No pudimos solicitar tus datos, comprueba")]
        [InlineData("/app/user-blocked", "ana@example.com", "Se ha alcanzado el intento máximo de acceso.")]
        [InlineData("/app/user/login", "ana@example.com", null)]
        public void AddressesThatEndTheSessionShowTheLoginScreen(string path, string email, string alert)
        {
            string output = phone.Start(Login + "link " + Home + path + "\n");
            if (alert == null)
                Assert.DoesNotContain("alert:", output);
            else
                Assert.Contains("alert:  Error\n" + alert, output);
            Assert.StartsWith("== InicioView\nentry tbCorreo: \"" + email + "\" default\nentry tbPass: \"\" default\n", LastScreen(output));
        }

        [Fact]
        public void DocumentsOpenInTheBrowserWithTheLogin()
        {
            string output = phone.Start(Login + "link " + Home + "/zena/documents/nomina.pdf\n");
            // The document path travels percent-encoded in destination, appended to the login
            // address.
            Assert.Contains("browser opens: " + LoginUrl + "&destination=%2Fzena%2Fdocuments%2Fnomina.pdf\n== IntranetWebView\nweb view: " + LoginUrl + "&IdDispositivo=", output);
        }

        [Fact]
        public void PushNotificationOpensItsAddressInTheIntranet()
        {
            string screen = LastScreen(phone.Start(Login + "push www.company-portal.example/app/news/7\n"));
            // Here destination keeps its slashes unencoded, unlike in the document case, and
            // IdDispositivo follows it.
            Assert.Contains("web view: " + LoginUrl + "&destination=/app/news/7&IdDispositivo=" + phone.Token + "\n", screen);
        }

        [Fact]
        public void PushWithoutUrlOrOverTheLoginScreenLeavesTheScreen()
        {
            // The first push has no url, and the last arrives after logout has shown the login
            // screen, so neither one navigates.
            string output = phone.Start(Login + "push\nlink " + Home + "/app/logout\npush www.company-portal.example/app/news/7\n");
            Assert.DoesNotContain("destination=", output);
            Assert.StartsWith("== InicioView\nentry tbCorreo: \"\" default\n", LastScreen(output));
        }
    }
}
