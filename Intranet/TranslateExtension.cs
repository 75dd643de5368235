/*
 * XAML markup extension that looks up Text as a key in the embedded AppResources resources and
 * returns the translation. It falls back to the key itself when no entry exists, and to an empty
 * string when Text is null.
 */
using System;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;

namespace Intranet
{
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		const string ResourceId = "Intranet.Languages.AppResources";
        readonly CultureInfo ci;

        public TranslateExtension()
        {
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                // On other platforms ci stays null, and GetString then uses the thread's current
                // UI culture.
                ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }
        }
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Text == null)
			{
				return "";
			}

			ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

			var translation = resmgr.GetString(Text, ci);

			if (translation == null)
			{
				translation = Text;
			}
			return translation;
		}
	}
}
