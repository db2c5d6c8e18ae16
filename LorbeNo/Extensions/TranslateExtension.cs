/*
 * XAML markup extension that maps the resource key in Text to its localized string, using the
 * culture the platform ILocalize service reports; a null key or a missing entry gives an empty
 * string.
 */
using System;
using System.Globalization;
using LorbeNo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Extensions
{
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        private readonly CultureInfo cultureInfo; 

        public string Text { get; set; }

        public TranslateExtension()
        {
            // The culture is read once, when the instance is created, not on each ProvideValue
            // call.
            cultureInfo = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            var result = Resource.ResourceManager.GetString(Text, cultureInfo);
            if (result == null)
            {
                result = string.Empty;
            }

            return result;
        }
    }
}
