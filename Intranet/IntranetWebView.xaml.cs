/*
 * Hosts the portal inside one CustomWebView and watches every navigation. It loads a login URL
 * carrying the encoded user, an optional destination and the push token. Logout, failed-login,
 * blocked-user and login-page URLs clear stored credentials and send the user back. Off-host links
 * and document downloads open outside the app, and the stores page gets the user's coordinates
 * added. Two MessagingCenter messages reload the URL while this page is the current one.
 */
using Intranet.Languages;
using Plugin.FirebasePushNotification;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Intranet
{
    public partial class IntranetWebView : ContentPage
    {
        IntranetWebViewModel IntranetWebViewModel;
        /// <summary>
        /// A single instance is kept for the page's lifetime. Its handlers are attached once in the
        /// constructor, and it is placed into ContenidoPagina only after a Source is set.
        /// </summary>
        CustomWebView WvInterno = new CustomWebView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

        /// <summary>
        /// Static, so it is shared by all instances. It holds the last URL built and is emptied at
        /// the start of each UrlNavigate.
        /// </summary>
        public static string URL_actual_a_la_que_navegar;

        public IntranetWebView()
        {
            InitializeComponent();
            IntranetWebViewModel = App.Locator.IntranetWebViewModel;
            BindingContext = IntranetWebViewModel;
            NavigationPage.SetHasNavigationBar(this, false);

            WvInterno.Navigating += WebOnNavigatingAsync;
            WvInterno.Navigated += WebOnNavigated;

            setMarginForIPhoneX();

            // Subscriptions are registered before the first load, so a reload request arriving
            // later is handled by this instance.
            createMessagingCenter();

            UrlNavigate();
        }

        private void createMessagingCenter()
        {
            // Evaluates to "IntranetWebView". Comparing it with GetCurrentPage keeps a reload from
            // running while another page is shown.
            string strPage = this.GetType().Name;

            //Cuando nos envian navegar a una url-----------------------------------
            MessagingCenter.Unsubscribe<ViewModelBase>(this, "navegarAUrl");
            // Unsubscribing right before subscribing keeps this page from holding two handlers for
            // the same message. Both messages lead to the same full reload through UrlNavigate.
            MessagingCenter.Subscribe<ViewModelBase>(this, "navegarAUrl", (sender) =>
            {
                if (IntranetWebViewModel.GetCurrentPage() == strPage)
                {
                    UrlNavigate();
                }
            });

            //Cuando la url ha cambiado (cosa que sucede cuando hacemos un logout y nos direcciona a la pagina de login de /user
            MessagingCenter.Unsubscribe<ViewModelBase>(this, "ChangeUrl");
            MessagingCenter.Subscribe<ViewModelBase>(this, "ChangeUrl", (sender) =>
            {
                if (IntranetWebViewModel.GetCurrentPage() == strPage)
                {
                    UrlNavigate();
                }
            });
        }

        private void setMarginForIPhoneX()
        {
            // "android" gets no padding, and "iPhoneX" gets 45 at the top and 30 at the bottom.
            // Any other value gets 20 at the top only.
            switch (GlobalElements.ModelName)
            {
                case "android":
                    ContenidoPagina.Padding = new Thickness(0, 0, 0, 0);
                    break;
                case "iPhoneX":      //Iphone X
                    ContenidoPagina.Padding = new Thickness(0, 45, 0, 30);
                    break;
                default:
                    ContenidoPagina.Padding = new Thickness(0, 20, 0, 0);
                    break;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void WebOnNavigated(object sender, WebNavigatedEventArgs e)
        {
            GlobalElements.printDebugTrace(e.Url);

            // An empty URL with Failure or Timeout is treated as a lost connection. It keeps the
            // user but clears password and destination, then returns and alerts.
            if (e.Url == "")   //no hay ningun aviso, pero "e" parece que me llega sin datos en caso de que no haya conexion. En este caso hay que mostrar Volver a intentar
            {
                if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
                {
                    GlobalElements.addkeyPropertiesString("password", "");
                    GlobalElements.direccionURL = "";
                    IntranetWebViewModel.goBack();
                    DisplayAlert(Intranet.Languages.AppResources.ErrorTitulo, Intranet.Languages.AppResources.falloOpenUrl, Intranet.Languages.AppResources.Ok);
                }
            }

            // The loading overlay is hidden only on Success, so a failed load leaves it visible
            // until goBack changes page.
            if (e.Result == WebNavigationResult.Success)
            {
                ContenidoPagina.IsVisible = true;
                contentCargando.IsVisible = false;
            }
        }

        private async void WebOnNavigatingAsync(object sender, WebNavigatingEventArgs e)
        {
            GlobalElements.printDebugTrace(e.Url);

            // The checks below are separate ifs and still run for a cancelled off-host URL, so one
            // URL can trigger several branches.
            if (!e.Url.StartsWith(Entornos.URL_HOST_FULL))
            {
                e.Cancel = true;
                GlobalElements.OpenURL(e.Url);
            }

            // Logout clears the user as well. The error branches below keep it, so the login page
            // shows the email again.
            if (e.Url.Contains(Entornos.WV_DETECT_URL_LOGOUT))
            {
                GlobalElements.addkeyPropertiesString("password", "");
                GlobalElements.addkeyPropertiesString("usuario", "");
                GlobalElements.direccionURL = "";
                IntranetWebViewModel.goBack();
            }

            if (e.Url.Contains(Entornos.WV_DETECT_URL_LOGIN_ERROR))
            {
                GlobalElements.addkeyPropertiesString("password", "");
                GlobalElements.direccionURL = "";
                DisplayAlert(Intranet.Languages.AppResources.ErrorTitulo, Intranet.Languages.AppResources.ErrorDatosLogin, Intranet.Languages.AppResources.Ok);
                IntranetWebViewModel.goBack();
            }

            if (e.Url.Contains(Entornos.WV_DETECT_URL_LOGIN_ERROR_MAX_INTENTS))
            {
                GlobalElements.addkeyPropertiesString("password", "");
                GlobalElements.direccionURL = "";
                DisplayAlert(Intranet.Languages.AppResources.ErrorTitulo, Intranet.Languages.AppResources.ErrorDatosLoginMaximoIntentos, Intranet.Languages.AppResources.Ok);
                IntranetWebViewModel.goBack();
            }

            if (e.Url.Contains(Entornos.WV_DETECT_URL_LOGIN))
            {
                GlobalElements.addkeyPropertiesString("password", "");
                GlobalElements.direccionURL = "";
                IntranetWebViewModel.goBack();
            }

            // Only an exact match with URL_TIENDAS is rewritten. The location is awaited first,
            // and nothing changes if the user could not be located.
            if (e.Url.CompareTo(Entornos.URL_TIENDAS) == 0) //Lanzamos la query directamente porque el controlador sacará todas las tiendas en caso de que no la contenga
            {
                await GlobalElements.UserLocationAsync();

                if (GlobalElements.UserUbicado)
                {
                    e.Cancel = true;

                    string urlparams = "";
                    // URL_TIENDAS has no "?", so for an exact match this starts the query string
                    // with "?".
                    if (e.Url.Contains("?")) //es que ya contiene una variable porque viene desde la home 
                    {
                        urlparams += "&";
                    }
                    else
                    {
                        urlparams += "?";
                    }
                    // The commas are swapped for dots because number ToString follows the current
                    // culture. For example, 40,4168 and -3,7038 with cp "28013" give
                    // "?lat=40.4168&lon=-3.7038&cp=28013", and spaces in the postcode become %20.
                    urlparams += "lat=" + GlobalElements.UserLatitude.ToString().Replace(",", ".") + "&lon=" + GlobalElements.UserLongitude.ToString().Replace(",", ".") + "&cp=" + GlobalElements.UserCP.Replace(" ", "%20");
                    GlobalElements.printDebugTrace(urlparams);

                    URL_actual_a_la_que_navegar = Entornos.URL_TIENDAS + urlparams;

                    WvInterno.Source = new UrlWebViewSource { Url = URL_actual_a_la_que_navegar };
                    ContenidoPagina.Content = WvInterno;
                }
            }

            // Documents open in the external browser through the login URL. For example,
            // ".../zena/documents/a.pdf" becomes destination=%2Fzena%2Fdocuments%2Fa.pdf, so the
            // browser signs in first and then reaches the file.
            if (e.Url.Contains(Entornos.WV_DETECT_URL_DOCUMENTS)) //es un archivo que nos piden descargar
            {
                string file = e.Url.Replace(Entornos.URL_HOST_FULL, "");
                string login = GlobalElements.EncodingUser();
                string destination = file != "" ? "&destination=" + Uri.EscapeDataString(file) : "";

                string url = Entornos.URL_LOGIN + "&login=" + login + destination;

                e.Cancel = true;
                GlobalElements.OpenURL(url);
            }
        }

        /// <summary>
        /// Builds the start URL from GlobalElements.direccionURL. The value "recordarPassword"
        /// loads the remember-password page. Any other value loads URL_LOGIN plus "&amp;login="
        /// with the encoded user, plus "&amp;destination=" when non-empty, plus
        /// "&amp;IdDispositivo=" with the push token when there is one. Without internet it goes
        /// back instead.
        /// </summary>
        private void UrlNavigate()
        {
            contentCargando.IsVisible = true;
            URL_actual_a_la_que_navegar = "";

            DependencyService.Get<INativeApp>().locationPermission();

            if (GlobalElements.comprobarAccesoInternet())
            {
                if (GlobalElements.direccionURL.CompareTo("recordarPassword") != 0)
                {
                    string login = GlobalElements.EncodingUser();
                    // Unlike the document branch, the destination is appended without escaping.
                    string destination = GlobalElements.direccionURL != "" ? "&destination=" + GlobalElements.direccionURL : "";

                    URL_actual_a_la_que_navegar = Entornos.URL_LOGIN + "&login=" + login + destination;

                    if (CrossFirebasePushNotification.Current.Token != null)
                    {
                        URL_actual_a_la_que_navegar += "&IdDispositivo=" + CrossFirebasePushNotification.Current.Token;
                    }
                    
                    WvInterno.Source = new UrlWebViewSource { Url = URL_actual_a_la_que_navegar };
                    ContenidoPagina.Content = WvInterno;
                }
                else
                {
                    URL_actual_a_la_que_navegar = Entornos.URL_RECORDAR_PASSWORD;
                    WvInterno.Source = new UrlWebViewSource { Url = URL_actual_a_la_que_navegar };
                    ContenidoPagina.Content = WvInterno;
                }
            }
            else            
                IntranetWebViewModel.goBack();
        }
    }
}
