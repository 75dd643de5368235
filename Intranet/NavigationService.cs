/*
 * Maps view model types to page types through a fixed dictionary, builds each page with
 * Activator.CreateInstance and drives Application.Current.MainPage.Navigation. Every instance
 * therefore works on the same app-wide stack. Push and pop calls are started but not awaited.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;


namespace Intranet
{
    /// <summary>
    /// implements INavigationService
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Only these two view models can be navigated to; any other type makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        private IDictionary<Type, Type> _viewModelRouting = new Dictionary<Type, Type>()
        {
            { typeof(InicioViewModel), typeof(InicioView) },
            { typeof(IntranetWebViewModel), typeof(IntranetWebView) },

        };
        public NavigationService()
        {

        }
        public void NavigateTo<TDestinationViewModel>(object[] navigationContext = null)
        {
            // navigationContext becomes the page constructor's arguments, and null selects the
            // parameterless constructor. A created object that is not a Page is silently skipped.
            var newPage = Activator.CreateInstance(_viewModelRouting[typeof(TDestinationViewModel)], navigationContext) as Page;
            if (newPage != null)
            {
                Application.Current.MainPage.Navigation.PushAsync(newPage);
            }
        }
        public void NavigateTo(Type destinationType, object[] navigationContext = null)
        {
            var newPage = Activator.CreateInstance(_viewModelRouting[destinationType], navigationContext) as Page;
            if (newPage != null)
            {
                Application.Current.MainPage.Navigation.PushAsync(newPage);
            }
        }
        public void NavigateBack()
        {
            // Guards PopAsync against an empty stack.
            if (this.getNavigationStack().Count > 0)
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
        }
        public void PopToRootAsync()
        {
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }
        public IReadOnlyList<Page> getNavigationStack()
        {
            return Application.Current.MainPage.Navigation.NavigationStack;
        }
        public void RemovePage(Page page)
        {
            Application.Current.MainPage.Navigation.RemovePage(page);
        }
        /// <summary>
        /// Builds the page and inserts it directly below the current top page, so popping the top
        /// page reveals it.
        /// </summary>
        public void InsertPageBeforeThis<TDestinationViewModel>(object[] navigationContext = null)
        {
            var newPage = Activator.CreateInstance(_viewModelRouting[typeof(TDestinationViewModel)], navigationContext) as Page;
            var rs = Application.Current.MainPage.Navigation.NavigationStack.Count;
            Page pLast = Application.Current.MainPage.Navigation.NavigationStack[rs - 1];
            if (newPage != null)
            {
                Application.Current.MainPage.Navigation.InsertPageBefore(newPage, pLast);
            }


        }
        /// <summary>
        /// Keeps the first and last pages and removes everything between them by repeatedly
        /// removing index 1. For example, a five-page stack A,B,C,D,E runs three removals (B, C, D)
        /// and leaves A,E. Stacks of two or fewer pages are left unchanged, and any exception is
        /// logged and swallowed.
        /// </summary>
        public void RemoveNavigationStack()
        {
            try
            {
                var i = Application.Current.MainPage.Navigation.NavigationStack.Count;
                GlobalElements.printDebugTrace("Cantidad de paginas en el NavigationStack: " + i);
                if (i > 2)
                {
                    for (int j = 0; j < i - 2; j++)
                    {
                        GlobalElements.printDebugTrace("i: " + j);
                        RemovePage(this.getNavigationStack()[1]);
                    }
                }

            }
            catch (Exception e)
            {
                GlobalElements.printDebugTrace(e.StackTrace);
            }

        }
        public IReadOnlyList<Page> getModalNavigationStack()
        {
            return Application.Current.MainPage.Navigation.ModalStack;
        }
        /// <summary>
        /// Uses the same routing as NavigateTo but pushes onto the modal stack, which
        /// getModalNavigationStack reads and PopModalAsync pops.
        /// </summary>
        public void ModalNavigateTo<TDestinationViewModel>(object[] navigationContext = null)
        {
            var newPage = Activator.CreateInstance(_viewModelRouting[typeof(TDestinationViewModel)], navigationContext) as Page;
            if (newPage != null)
            {
                Application.Current.MainPage.Navigation.PushModalAsync(newPage);
            }
        }
        public void PushModalAsync(Page page)
        {
            if (page != null)
            {
                Application.Current.MainPage.Navigation.PushModalAsync(page);
            }
        }

        public System.Threading.Tasks.Task<Page> PopModalAsync()
        {
            return Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
