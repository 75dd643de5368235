/*
 * Navigation contract for moving between pages by destination view-model type or by a Type, with
 * an optional navigationContext array. It covers back, root, modal push and pop, inserting or
 * removing pages, and reading both the normal and the modal navigation stacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Intranet
{
    public interface INavigationService
    {
        void NavigateTo<TDestinationViewModel>(object[] navigationContext = null);
        void NavigateTo(Type destinationType, object[] navigationContext = null);
        void NavigateBack();
        void PopToRootAsync();
        void InsertPageBeforeThis<TDestinationViewModel>(object[] navigationContext = null);
        void RemovePage(Page page);
        void RemoveNavigationStack();
        IReadOnlyList<Page> getNavigationStack();
        IReadOnlyList<Page> getModalNavigationStack();
        void ModalNavigateTo<TDestinationViewModel>(object[] navigationContext = null);
        void PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }
}
