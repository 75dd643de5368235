/*
 * Declares the platform service contracts the shared code asks the native side for, plus the fixed
 * portal addresses and path fragments used to build login links. The pages resolve INativeApp
 * through DependencyService. The IntranetWebView page matches the WV_DETECT_ paths as substrings
 * of each URL its web view navigates to.
 */
using Plugin.Geolocator;

namespace Intranet
{
    #region INTERFACES
    public interface ILocalize
    {
        System.Globalization.CultureInfo GetCurrentCultureInfo();
        void SetLocale(System.Globalization.CultureInfo ci);
    }

    public interface IEncriptacion
    {
        string Encrypt(string textToEncrypt, string encryptionPassword);
        string Decrypt(string encryptedText, string encryptionPassword);
    }

    public interface INativeApp
    {
        string locationPermission();
        void closeApplication();
        void getModelName();
    }

    public interface IToastMessage
    {
        void shortMessage(string mensaje);
        void longMessage(string mensaje);
    }
    #endregion

    public static class Entornos
    {
        /// <summary>
        /// Matched with Contains, not equality. The app's own URL_LOGIN has "/user/login" but not
        /// "/app/user/login", so the initial login load is not caught by this path.
        /// </summary>
        public const string WV_DETECT_URL_LOGIN = "/app/user/login";
        public const string WV_DETECT_URL_LOGOUT = "/app/logout";
        public const string WV_DETECT_URL_LOGIN_ERROR = "/app/login-failed";
        public const string WV_DETECT_URL_LOGIN_ERROR_MAX_INTENTS = "/app/user-blocked";
        public const string API_GEOCODING = "YOUR_GEOCODING_API_KEY";
        public const string WV_DETECT_URL_DOCUMENTS = "/zena/documents/";
        public const string URL_LOGIN = "https://www.company-portal.example/user/login?source=app&tab=login";
        public const string URL_RECORDAR_PASSWORD = "https://www.company-portal.example/user/login?source=app&tab=remember-password";
        public const string URL_HOST = "company-portal.example";
        /// <summary>
        /// Any navigation whose URL does not start with this exact scheme and host prefix is
        /// cancelled and opened outside the web view.
        /// </summary>
        public const string URL_HOST_FULL = "https://www.company-portal.example";
        public const string URL_TIENDAS = "https://www.company-portal.example/tu-compania/quienes-somos/nuestras-tiendas";
        public static string URL_GEOCODING = "https://maps.googleapis.com/maps/api/geocode/xml";
    }
}
