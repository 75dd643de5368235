/*
 * Builds a Unity container that registers the view models and maps INavigationService to
 * NavigationService, which Unity injects into view model constructors. Each property resolves on
 * every read; with no lifetime manager given, each read yields a new instance.
 */
using Unity;

namespace Intranet
{
    public class ViewModelLocator
    {
        private readonly IUnityContainer _container;

        public ViewModelLocator()
        {
            _container = new UnityContainer();

            _container.RegisterType<ViewModelBase>();
            _container.RegisterType<InicioViewModel>();
            _container.RegisterType<IntranetWebViewModel>();
            _container.RegisterType<INavigationService, NavigationService>();
        }

        public ViewModelBase ViewModelBase
        {
            get { return _container.Resolve<ViewModelBase>(); }
        }

        public InicioViewModel InicioViewModel
        {
            get { return _container.Resolve<InicioViewModel>(); }
        }
        public IntranetWebViewModel IntranetWebViewModel
        {
            get { return _container.Resolve<IntranetWebViewModel>(); }
        }
    }
}
