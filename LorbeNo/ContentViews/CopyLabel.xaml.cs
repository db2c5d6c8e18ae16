/*
 * Code-behind of a reusable view that shows a text next to a copy button. The four bindable
 * properties feed the XAML layout, and the button's click handler puts LabelText on the clipboard
 * and then confirms with a toast from the platform notification service.
 */
using System;
using LorbeNo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.ContentViews
{
    /// <summary>A label with a button that copies its text.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyLabel : ContentView
    {
        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(CopyLabel));

        /// <summary>
        /// The font size defaults to 14 and the button background to transparent when the page sets
        /// neither.
        /// </summary>
        public static readonly BindableProperty LabelFontSizeProperty =
            BindableProperty.Create(nameof(LabelFontSize), typeof(double), typeof(CopyLabel), 14d);

        public static readonly BindableProperty ButtonImageProperty =
            BindableProperty.Create(nameof(ButtonImage), typeof(ImageSource), typeof(CopyLabel));

        public static readonly BindableProperty ButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(ButtonBackgroundColor), typeof(Color), typeof(CopyLabel), Color.Transparent);

        public CopyLabel()
        {
            // InitializeComponent builds the XAML tree, including the hookup of
            // CopyButton_Clicked, so it must run before anything touches the child views.
            InitializeComponent();
        }

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public double LabelFontSize
        {
            get => (double)GetValue(LabelFontSizeProperty);
            set => SetValue(LabelFontSizeProperty, value);
        }

        public ImageSource ButtonImage
        {
            get => (ImageSource)GetValue(ButtonImageProperty);
            set => SetValue(ButtonImageProperty, value);
        }

        public Color ButtonBackgroundColor
        {
            get => (Color)GetValue(ButtonBackgroundColorProperty);
            set => SetValue(ButtonBackgroundColorProperty, value);
        }

        /// <summary>
        /// The handler is async void because it is an event handler; the toast appears only after
        /// the clipboard write has completed.
        /// </summary>
        private async void CopyButton_Clicked(object sender, EventArgs e)
        {
            await Clipboard.SetTextAsync(LabelText);
            // DependencyService.Get finds the NotificationService that the Android project
            // registers through its assembly attribute.
            DependencyService.Get<INotificationService>().ShowToast(Resource.Copied);
        }
    }
}
