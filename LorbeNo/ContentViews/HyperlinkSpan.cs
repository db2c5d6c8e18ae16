/*
 * Styles a span as a link, underlined and blue, and attaches a tap recognizer whose command hands
 * Url to Xamarin.Essentials' Launcher.OpenAsync.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorbeNo.ContentViews
{
    /// <summary>A span that opens its Url when tapped; without a Url a tap does nothing.</summary>
    public class HyperlinkSpan : Span
    {
        public static readonly BindableProperty UrlProperty =
            BindableProperty.Create(nameof(Url), typeof(string), typeof(HyperlinkSpan));

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        public HyperlinkSpan()
        {
            TextDecorations = TextDecorations.Underline;
            TextColor = Color.Blue;
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // Url is read at tap time, not in the constructor, so a value that is bound or
                    // set later is the one that gets opened.
                    if (!string.IsNullOrEmpty(Url))
                        await Launcher.OpenAsync(Url);
                })
            });
        }
    }
}
