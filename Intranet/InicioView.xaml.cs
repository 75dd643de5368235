/*
 * Login page. It prefills email and password from stored properties, validates both fields when
 * the login area is tapped, and reports problems by turning the fields red and showing one alert.
 * When input is valid it stores the credentials and hands over to the view model, which moves on.
 * The stored keys are the same ones IntranetWebView clears after a logout or a failed login.
 */
using Intranet.Languages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Intranet
{
    public partial class InicioView : ContentPage
    {
        InicioViewModel inicioViewModel;

        public InicioView()
        {
			InitializeComponent();

			// Uses the shared view model from App.Locator instead of creating one, so state
			// survives between page instances.
			inicioViewModel = App.Locator.InicioViewModel;
			BindingContext = inicioViewModel;
			NavigationPage.SetHasNavigationBar(this, false);

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender, e) => { this.Login(); };
            gridLogin.GestureRecognizers.Add(tapGestureRecognizer);

            var tapGestureRecognizer2 = new TapGestureRecognizer();
            tapGestureRecognizer2.Tapped += (sender, e) => { this.RecordarPassword(); };
            btRecuperarPassword.GestureRecognizers.Add(tapGestureRecognizer2);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // These keys are written by Login and emptied by IntranetWebView, so after a failed
            // login only the password comes back blank, and after a logout both do.
            tbPass.Text = GlobalElements.comprobarkeyPropertiesString("password");
            tbCorreo.Text = GlobalElements.comprobarkeyPropertiesString("usuario");
            
            // Location permission is requested on every appearance, ahead of the stores page
            // needing the user's position.
            DependencyService.Get<INativeApp>().locationPermission();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        internal async void Login()
        {
            // Guards against a second tap starting another validation while the alert below is
            // still awaited.
            if (IsBusy) return;
            IsBusy = true;

            Validacion _validacion = new Validacion();
            // A null email skips Requerido and Email and adds an Error message directly. It uses
            // the same "Correo electronico" text so the matching loop below still highlights the
            // field.
            if (tbCorreo.Text != null)
            {
                _validacion.Requerido(tbCorreo.Text, "Correo electronico");  // La expresión regular solo valida el formato pero este no tiene que estar vacio
                _validacion.Email(tbCorreo.Text, "Correo electronico");
            }
            else
                _validacion.nuevoMensajeValidacion(MensajeValidacion.TipoMensajeValidacion.Error, "Correo electronico");
            _validacion.Requerido(tbPass.Text, "Contraseña");

            if (!_validacion.Valido)
            {
                // Both fields are reset to grey first, so a field corrected since the last attempt
                // loses its red colour.
                tbCorreo.PlaceholderColor = Xamarin.Forms.Color.FromHex("#555555");
                tbPass.PlaceholderColor = Xamarin.Forms.Color.FromHex("#555555");
                tbCorreo.TextColor = Xamarin.Forms.Color.FromHex("#555555");
                tbPass.TextColor = Xamarin.Forms.Color.FromHex("#555555");
                if (_validacion.Mensajes.Count > 0)
                {
                    string sMensaje = Intranet.Languages.AppResources.MisDatosMensajeError;
                    // Each message's Texto is compared with the field labels used above. For
                    // example, an empty email and password give MisDatosMensajeError followed by
                    // "\n- " plus the email text and "\n- " plus the password text.
                    foreach (MensajeValidacion mensaje in _validacion.Mensajes)
                    {
                        if (mensaje.Texto == "Correo electronico")
                        {
                            tbCorreo.PlaceholderColor = Xamarin.Forms.Color.FromHex("#a94442");
                            tbCorreo.TextColor = Xamarin.Forms.Color.FromHex("#a94442");
                            sMensaje += "\n- " + Intranet.Languages.AppResources.Inicio_Email;
                        }
                        if (mensaje.Texto == "Contraseña")
                        {
                            tbPass.PlaceholderColor = Xamarin.Forms.Color.FromHex("#a94442");
                            tbPass.TextColor = Xamarin.Forms.Color.FromHex("#a94442");
                            sMensaje += "\n- " + Intranet.Languages.AppResources.Inicio_Password;
                        }
                    }
                    if (sMensaje != "")
                    {
                        await DisplayAlert("", sMensaje, Intranet.Languages.AppResources.Ok);
                    }
                    // Messages are cleared so a later attempt starts from an empty list.
                    _validacion.Mensajes.Clear();
                }
            }
            else
            {
                // Credentials are saved under the keys OnAppearing reads back before the view
                // model navigates away.
                GlobalElements.addkeyPropertiesString("usuario", tbCorreo.Text);
                GlobalElements.addkeyPropertiesString("password", tbPass.Text);
                inicioViewModel.goToView();
            }

            // Reset on both the invalid and the valid path so the next tap is accepted.
            IsBusy = false;
        }

        internal async void RecordarPassword()
        {
            inicioViewModel.goToRecordarPassword();
        }
    }
}
