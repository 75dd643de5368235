/*
 * Chooses the first page at startup. After loading languages and the device model name, it opens
 * the web view inside a navigation page kept in inicioPage, but only when internet access is
 * available and the stored user and password strings are both non-empty. Otherwise it shows
 * InicioView. On start it subscribes to opened push notifications and stores their "url" value in
 * GlobalElements. It then broadcasts "navegarAUrl" with the locator's ViewModelBase as sender.
 */
using Plugin.FirebasePushNotification;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Intranet
{
    public partial class App : Application
    {
        private static ViewModelLocator _locator;
        public static NavigationPage inicioPage { get; set; }

        public static ViewModelLocator Locator
        {
            // Created on first access and reused afterwards.
            get { return _locator ?? (_locator = new ViewModelLocator()); }
        }

        public App()
        {
            InitializeComponent();

            GlobalElements.InitializeLanguages();

            GlobalElements.getModelName();

            if (GlobalElements.comprobarAccesoInternet())
            {
                if (GlobalElements.comprobarkeyPropertiesString("usuario") != "" && GlobalElements.comprobarkeyPropertiesString("password") != "")
                {
                    inicioPage = new NavigationPage(new IntranetWebView());
                    App.Current.MainPage = inicioPage;
                }
                else {
                    setInicioView();
                }
            }
            else {
                setInicioView();
            }
        }

        public static void setInicioView() {
            // Does not update inicioPage, which keeps whatever it held before.
            App.Current.MainPage = new NavigationPage(new InicioView());
        }

        protected override void OnStart()
        {
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) => {
                if (p.Data != null && p.Data.ContainsKey("url"))
                {
                    // Drops the first 26 characters of the url; a shorter value makes Remove throw
                    // ArgumentOutOfRangeException.
                    GlobalElements.direccionURL = p.Data["url"].ToString().Remove(0,26);
                    MessagingCenter.Send(Locator.ViewModelBase, "navegarAUrl");
                }
            };
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
