/*
 * Base view model that raises property change notifications. IsBusy and IsFree are kept as
 * opposites: each setter writes both fields and raises change events for both names. The appearing
 * and disappearing hooks do nothing here.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Intranet
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields start false, so until a setter runs, IsBusy and IsFree both read false.
        /// </summary>
        bool _isBusy;
        bool _isFree;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                _isFree = !value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsFree));
            }
        }

        public bool IsFree
        {
            get { return _isFree; }
            set
            {
                _isFree = value;
                _isBusy = !value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsBusy));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name. Copying the handler to a local
        /// keeps the null check and the call on the same delegate.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Empty virtual hooks for derived view models to override.
        /// </summary>
        public virtual void OnAppearing(object navigationContext)
        {
        }

        public virtual void OnDisappearing()
        {
        }

    }
}
