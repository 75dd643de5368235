/*
 * Checks the stores page. With a GPS fix, the loaded address gains lat, lon and cp, the postal
 * code the geocoder gives for the nearest place. With location off, the page loads as asked.
 */
using Xunit;
using static Intranet.Tests.PhoneRun;

namespace Intranet.Tests
{
    public class StoresTests
    {
        const string Stores = Entornos.URL_TIENDAS;
        readonly PhoneRun phone = new PhoneRun();

        [Fact]
        public void StoresPageGetsThePositionAndThePostalCodeOfTheNearestPlace()
        {
            // Location just turned on has no last known position: the GPS fixes the first one.
            string output = phone.Start(Login + "gps 40.4168 -3.7038\nlink " + Stores + "\ngps 41.39 2.16\nlink " + Stores + "\n");
            Assert.Contains("web view: " + Stores + "?lat=40.4168&lon=-3.7038&cp=28013\n", output);
            Assert.Contains("web view: " + Stores + "?lat=41.39&lon=2.16&cp=08002\n", output);
        }

        [Fact]
        public void WithLocationOffTheStoresPageLoadsAsAsked()
        {
            Assert.Contains("web view: " + Stores + "\n", LastScreen(phone.Start(Login + "link " + Stores + "\n")));
        }
    }
}
