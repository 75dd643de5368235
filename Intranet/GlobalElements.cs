/*
 * Holds app-wide static helpers and state that the other classes share: a debug logger, a
 * connectivity check, URL opening with a toast on failure, string storage in
 * Application.Current.Properties, encryption through a platform IEncriptacion service, and user
 * location. UserLocationAsync gets coordinates from the geolocator and hands them to
 * obtenerInformacionUbicacion, which fills the postal code, province and town from a geocoding XML
 * response. InitializeLanguages reads the device culture and applies it to the resources and to
 * the platform locale.
 */
using Intranet.Languages;
using Plugin.Connectivity;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Forms;

namespace Intranet
{
   public class GlobalElements
    {
       /// <summary>
       /// Starts empty; InicioViewModel sets it to "recordarPassword" before it opens the web view.
       /// </summary>
       public static string direccionURL = "";
        /// <summary>
        /// Because this is a const true, printDebugTrace always calls Debug.WriteLine; whether
        /// anything is written still depends on the build defining DEBUG, since Debug.WriteLine is
        /// conditional on that symbol.
        /// </summary>
        public const bool DEBUG = true;
        public static string ModelName { get; set; }

        public const string PASSWORD_ENCRYPT = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        public const string CONJUNCION_ENCRYPT = "!login!";
        public const string SALT_ENCRYPT = "ENCRYPTION_SALT_PLACEHOLDER";

        private static string _idiomaApp = null;

        public static string IdiomaApp {
            get
            {
                return _idiomaApp;
            }
            set
            {
                _idiomaApp = value;
            }
        }
        /// <summary>
        /// Reads the device culture from ILocalize and applies it in two places:
        /// AppResources.Culture makes generated resource lookups use it, and SetLocale changes the
        /// platform locale. On any other platform IdiomaApp keeps its previous value, which is null
        /// at startup.
        /// </summary>
        public static void InitializeLanguages()
        {
            ///Comprobamos que el móvil esté en Android o iOS para obtener el idioma actual
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                ////obtenemos el idioma
                var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                printDebugTrace("====================================");
                ////Cambiamos el valor de CurrentCulture, CurrentUICulture  del hilo en segundo plano
                ///Esto se hace poruq el hilo de XAML inicializa aqui y es 
                ///donde están todos los archivos de localización que hemos hecho en Xamarin NET Standard
                AppResources.Culture = ci;
                printDebugTrace("====================================");
                //// Cambiamos el idioma de la aplicación para Android o iOS
                DependencyService.Get<ILocalize>().SetLocale(ci);
                IdiomaApp = ci.TwoLetterISOLanguageName;
                GlobalElements.printDebugTrace("Separador decimales: " + ci.NumberFormat.CurrencyDecimalSeparator);
            }
            GlobalElements.printDebugTrace(GlobalElements.IdiomaApp);
        }

        public static void printDebugTrace(String message)
        {
            if (DEBUG)
            {
                System.Diagnostics.Debug.WriteLine(message);
            }
        }

        /// <summary>
        /// Reports only whether the connectivity plugin sees a network connection; it does not test
        /// whether any server can be reached.
        /// </summary>
        public static bool comprobarAccesoInternet()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Any exception, including a UriFormatException from a malformed string, is caught and
        /// shown as a long toast instead of reaching the caller.
        /// </summary>
        internal static void OpenURL(string url)
        {
            try
            {
                Device.OpenUri(new Uri(url));
            }
            catch (Exception)
            {
                toastLong(AppResources.falloOpenUrl);
            }
        }
        #region toasts
        public static void toastLong(String mensaje)
        {
            // The platform toast service is called on the main thread, so this method can be used
            // from non-UI threads.
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IToastMessage>().longMessage(mensaje);
            });
        }
        #endregion
        #region Properties

        /// <summary>
        /// Add is used only for a new key because Add throws on a duplicate; an existing key is
        /// overwritten through the indexer.
        /// </summary>
        public static void addkeyPropertiesString(string key, string valor)
        {
            if (!Application.Current.Properties.ContainsKey(key))
            {
                Application.Current.Properties.Add(key, valor);
            }
            else
            {
                Application.Current.Properties[key] = valor;
            }
        }
        /// <summary>
        /// Returns the stored value's ToString(), or an empty string when the key is absent, so a
        /// missing key looks the same as a stored empty string.
        /// </summary>
        public static String comprobarkeyPropertiesString(string key)
        {
            String result = "";
            if (Application.Current.Properties.ContainsKey(key))
            {
                result = Application.Current.Properties[key].ToString();
                return result;
            }
            return result;
        }

        #endregion Properties

        #region encryption
        /// <summary>
        /// Encrypt String
        /// </summary>
        /// <param name="textToEncrypt"></param>
        /// <returns></returns>
		internal static string EncryptString(string textToEncrypt)
        {
            ////Ciframos el texto
            var encryptedTextB64 = DependencyService.Get<IEncriptacion>().Encrypt(textToEncrypt, PASSWORD_ENCRYPT);
            // The cipher output is logged both before and after Uri.EscapeDataString, which
            // percent-encodes characters such as '+', '/' and '=' so the value can go into a URL
            // query.
            GlobalElements.printDebugTrace("Encrypted:" + encryptedTextB64);
            ///Encodeamos
            encryptedTextB64 = Uri.EscapeDataString(encryptedTextB64);
            GlobalElements.printDebugTrace("Encrypted with urlEncode:" + encryptedTextB64);
            return encryptedTextB64;
        }

        /// <summary>
        /// Decrypt String
        /// </summary>
        /// <param name="encryptedString"></param>
        /// <returns></returns>
		internal static string DecryptString(string encryptedString)
        {

            // Passes the string to the platform decryptor as given and does not undo the
            // EscapeDataString step that EncryptString adds.
            var result = DependencyService.Get<IEncriptacion>().Decrypt(encryptedString, PASSWORD_ENCRYPT);
            GlobalElements.printDebugTrace("Encrypted:" + result);
            return result;
        }
        #endregion

        #region geolocalization
        /// <summary>
        /// UserUbicado becomes true once geolocation is found usable, before any coordinates
        /// arrive; intentandoGeolocalizar prevents geocoding requests from overlapping.
        /// </summary>
        static bool _userUbicado = false;
        static bool intentandoGeolocalizar = false;
        public static bool UserUbicado { get { return _userUbicado; } set { _userUbicado = value; } }

        private static double _userLatitude;
        public static double UserLatitude { get => _userLatitude; set => _userLatitude = value; }

        private static double _userLongitude;
        public static double UserLongitude { get => _userLongitude; set => _userLongitude = value; }

        private static string _userCP = "";
        public static string UserCP { get => _userCP; set => _userCP = value; }

        private static string _userProvincia = "";
        public static string UserProvincia { get => _userProvincia; set => _userProvincia = value; }

        private static string _userPoblacion = "";
        public static string UserPoblacion { get => _userPoblacion; set => _userPoblacion = value; }


        /// <summary>
        /// On iOS, a "denied" answer marks the user as not located and stops, while "unknown" asks
        /// the native service again and carries on. The method returns quietly if the geolocator is
        /// unsupported, unavailable or disabled, and stops any active listening. It prefers the
        /// last known fix and otherwise waits up to 10 seconds for a fresh reading. Either way the
        /// coordinates go to obtenerInformacionUbicacion, which is async void and so is not
        /// awaited.
        /// </summary>
        public static async Task UserLocationAsync()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var answer = DependencyService.Get<INativeApp>().locationPermission();
                if (answer == "denied")
                {
                    UserUbicado = false;
                    return;
                }
                else if (answer == "unknown")
                    DependencyService.Get<INativeApp>().locationPermission();
            }
            var locator = Plugin.Geolocator.CrossGeolocator.Current;

            if (!Plugin.Geolocator.CrossGeolocator.IsSupported)
                return;

            if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                ///Not available or enabled
                return;

            UserUbicado = true;

            if (locator.IsListening)
                await locator.StopListeningAsync();

            locator.DesiredAccuracy = 100;

            // first current position, will come back pretty fast
            var lastPosition = await locator.GetLastKnownLocationAsync();

            if (lastPosition != null)
            {
                UserLatitude = lastPosition.Latitude;
                UserLongitude = lastPosition.Longitude;
                obtenerInformacionUbicacion(UserLatitude, UserLongitude);
            }
            else
            {
                // These are still the coordinates from an earlier run, or 0, 0 on the first call.
                GlobalElements.printDebugTrace("Last GPS: " + UserLatitude + ", " + UserLongitude);

                // position from GPS
                var position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(10000), null, true);
                UserLatitude = position.Latitude;
                UserLongitude = position.Longitude;
                obtenerInformacionUbicacion(UserLatitude, UserLongitude);
            }
        }

        /// <summary>
        /// Reverse-geocodes the coordinates into UserCP, UserProvincia and UserPoblacion. The
        /// method contains no await, so XDocument.Load runs synchronously on the calling thread,
        /// and callers cannot await completion.
        /// </summary>
        public static async void obtenerInformacionUbicacion(double latitud, double longitud)
        {

            // A call made while another is still running returns at once without updating
            // anything.
            if (intentandoGeolocalizar) return;
            try
            {
                intentandoGeolocalizar = true;
                string apiKey = "GOOGLE_MAPS_API_KEY_PLACEHOLDER";
                // The coordinates are formatted with the current culture and their commas are
                // turned into dots, so a latitude printed as 40,4 under a Spanish culture is sent
                // as 40.4.
                var xdoc = XDocument.Load(Entornos.URL_GEOCODING + "?latlng=" + latitud.ToString().Replace(",", ".") + "," + longitud.ToString().Replace(",", ".") + "&sensor=false&region=es&key=" + apiKey);
                var result = xdoc.Element("GeocodeResponse").Element("result");
                if (result != null)
                {
                    // Each field takes the long_name next to the first matching type element. If a
                    // type is absent, FirstOrDefault yields null and the dereference throws; the
                    // catch then clears the flag, and any fields already assigned keep their new
                    // values.
                    UserCP = result.Descendants("type").FirstOrDefault(x => x.Value == "postal_code").Parent.Element("long_name").Value;
                    UserProvincia = result.Descendants("type").FirstOrDefault(x => x.Value == "administrative_area_level_2").Parent.Element("long_name").Value;
                    UserPoblacion = result.Descendants("type").FirstOrDefault(x => x.Value == "locality").Parent.Element("long_name").Value;
                }
                // The flag is cleared on both the success path and the exception path, so the next
                // call can run.
                intentandoGeolocalizar = false;
            }
            catch (Exception)
            {
                intentandoGeolocalizar = false;
            }
        }
        #endregion
        #region DeviceInfo
        /// <summary>
        /// Only calls the native service; this method assigns nothing to ModelName.
        /// </summary>
        public static void getModelName()
        {
            DependencyService.Get<INativeApp>().getModelName();
        }
        #endregion
        #region Peticiones con parametros encriptados

        public static string EncodingUser()
        {
            // Joins the stored user and password with the "!login!" separator, Base64-encodes the
            // UTF-8 bytes, then URL-encodes the result so that '+', '/' and '=' become %2B, %2F
            // and %3D. Missing keys contribute empty strings, which leaves just the separator.
            string cadenaToEncode = comprobarkeyPropertiesString("usuario") + GlobalElements.CONJUNCION_ENCRYPT + comprobarkeyPropertiesString("password");
            string resultCadenaEncrypted = System.Net.WebUtility.UrlEncode(Convert.ToBase64String(Encoding.UTF8.GetBytes(cadenaToEncode)));
            return resultCadenaEncrypted;
        }
        #endregion



    }
}
