/*
 * View model for the web view page: goBack hands control to App.setInicioView, and GetCurrentPage
 * names the page at the top of the navigation stack.
 */
using Xamarin.Forms;

namespace Intranet
{
    public class IntranetWebViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        public IntranetWebViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
        internal void goBack()
        {
            App.setInicioView();
        }

        internal string GetCurrentPage()
        {
            string result = "";
            // The top page is the last entry in the stack; an empty stack gives index -1 and
            // throws.
            Page thePage = _navigationService.getNavigationStack()[_navigationService.getNavigationStack().Count - 1];
            if (thePage.Navigation != null)
            {
                result = thePage.GetType().Name;
            }
            

            return result;
        }
    }
}
