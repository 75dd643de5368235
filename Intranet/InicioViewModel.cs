/*
 * Start-screen view model that opens the intranet web view through the injected navigation
 * service, or shows a no-connection toast when the connectivity plugin reports no network.
 */
using Plugin.Connectivity;

namespace Intranet
{
    /// <summary>
    /// MainViewModel
    /// </summary>
    public class InicioViewModel : ViewModelBase
    {

        private readonly INavigationService _navigationService;
        public InicioViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        ///ACCIONES A REALIZAR
        ///
        internal void goToView()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                _navigationService.NavigateTo<IntranetWebViewModel>();
            }
            else
            {
                GlobalElements.toastLong(Languages.AppResources.NoHayConexion);
            }
        }

        internal void goToRecordarPassword()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // The target is left in shared static state; goToView does not reset it, so this
                // value stays in place for later navigations.
                GlobalElements.direccionURL = "recordarPassword";
                _navigationService.NavigateTo<IntranetWebViewModel>();
            }
            else
            {
                GlobalElements.toastLong(Languages.AppResources.NoHayConexion);
            }
        }
    }
}
