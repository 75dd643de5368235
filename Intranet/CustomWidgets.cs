/*
 * Subclasses Entry and WebView; the Entry subclass adds a PlaceholderTextColor bindable property
 * that defaults to Color.Default.
 */
using Xamarin.Forms;

namespace Intranet
{
    public class CustomEmptyEntry : Entry
    {
        public CustomEmptyEntry()
        {
        }
        public static readonly BindableProperty PlaceholderTextColorProperty =
            BindableProperty.Create(propertyName: "PlaceholderTextColor",
                                    returnType: typeof(Color),
                                    declaringType: typeof(CustomEmptyEntry),
                                    defaultValue: Color.Default);
        /// <summary>
        /// Wraps the bindable property, so bindings, styles and code all read and write the same
        /// stored value.
        /// </summary>
        public Color PlaceholderTextColor
        {
            get { return (Color)GetValue(PlaceholderTextColorProperty); }
            set { SetValue(PlaceholderTextColorProperty, value); }
        }
    }
    public class CustomWebView : WebView
    {
        public CustomWebView()
        {
        }
    }
}
