/*
 * A reusable Xamarin.Forms view that takes its action and appearance from six bindable properties:
 * a command, a background color and image, a size, a corner radius and a border color. Each CLR
 * property is a thin wrapper over GetValue/SetValue on its static BindableProperty. So values from
 * XAML attributes, styles or bindings all end up in the same BindableObject store. The constructor
 * loads the compiled XAML layout.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.ContentViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundButton : ContentView {
        /// <summary>
        /// All six properties default to BindingMode.OneTime. A binding copies the source value
        /// when the binding context is applied, and later changes on the source object are not
        /// pushed to the view. Command defaults to null.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof(Command),
                typeof(ICommand),
                typeof(RoundButton),
                null,
                BindingMode.OneTime);

        /// <summary>
        /// The background defaults to Color.White when no value is set.
        /// </summary>
        public static readonly BindableProperty ButtonBackgroundColorProperty =
            BindableProperty.Create(
                nameof(ButtonBackgroundColor),
                typeof(Color),
                typeof(RoundButton),
                Color.White,
                BindingMode.OneTime);

        public static readonly BindableProperty ButtonBackgroundImageProperty =
            BindableProperty.Create(
                nameof(ButtonBackgroundImage),
                typeof(ImageSource),
                typeof(RoundButton),
                null,
                BindingMode.OneTime);

        /// <summary>
        /// Size and radius default to 0, so leaving them unset gives a zero value rather than any
        /// fallback size.
        /// </summary>
        public static readonly BindableProperty ButtonSizeProperty = BindableProperty.Create(
            nameof(ButtonSize),
            typeof(int),
            typeof(RoundButton),
            0,
            BindingMode.OneTime);

        public static readonly BindableProperty ButtonRadiusProperty = BindableProperty.Create(
            nameof(ButtonRadius),
            typeof(int),
            typeof(RoundButton),
            0,
            BindingMode.OneTime);

        /// <summary>
        /// The border color defaults to Color.Transparent, unlike the white background.
        /// </summary>
        public static readonly BindableProperty BorderBackgroundColorProperty =
            BindableProperty.Create(
                nameof(BorderBackgroundColor),
                typeof(Color),
                typeof(RoundButton),
                Color.Transparent,
                BindingMode.OneTime);

        public RoundButton() {
            // The elements declared in the XAML are created here, so code that touches them must
            // run after this call.
            InitializeComponent();
        }

        public ICommand Command {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public Color ButtonBackgroundColor {
            get => (Color)GetValue(ButtonBackgroundColorProperty);
            set => SetValue(ButtonBackgroundColorProperty, value);
        }

        public ImageSource ButtonBackgroundImage {
            get => (ImageSource)GetValue(ButtonBackgroundImageProperty);
            set => SetValue(ButtonBackgroundImageProperty, value);
        }

        public int ButtonSize {
            get => (int)GetValue(ButtonSizeProperty);
            set => SetValue(ButtonSizeProperty, value);
        }

        public int ButtonRadius {
            get => (int)GetValue(ButtonRadiusProperty);
            set => SetValue(ButtonRadiusProperty, value);
        }

        public Color BorderBackgroundColor {
            get => (Color)GetValue(BorderBackgroundColorProperty);
            set => SetValue(BorderBackgroundColorProperty, value);
        }
    }
}
