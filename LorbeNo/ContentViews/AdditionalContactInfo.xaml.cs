/*
 * A reusable Xamarin.Forms view that takes contact details as string bindable properties: a
 * status, an address, a map URL, a website, and opening hours for each weekday from Monday to
 * Sunday. Each property is registered with a null default and BindingMode.OneTime. With OneTime, a
 * binding placed on one of these properties by a parent page copies the source value when the
 * binding context is set and does not follow later changes. The constructor loads the view's XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdditionalContactInfo : ContentView
    {
        /// <summary>
        /// Backing store for Status. The getter and setter below go through GetValue and SetValue,
        /// so a value set in code and a value applied by a binding share the same slot.
        /// </summary>
        public static readonly BindableProperty StatusProperty =
            BindableProperty.Create(nameof(Status), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);

        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// Same pattern as Status. Until something is set or bound, the getter returns the null
        /// default.
        /// </summary>
        public static readonly BindableProperty AddressProperty =
            BindableProperty.Create(nameof(Address), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>
        /// Holds the map link only as text. Nothing in this class parses or opens it.
        /// </summary>
        public static readonly BindableProperty MapUrlProperty =
            BindableProperty.Create(nameof(MapUrl), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);

        public string MapUrl
        {
            get { return (string)GetValue(MapUrlProperty); }
            set { SetValue(MapUrlProperty, value); }
        }

        /// <summary>
        /// Website is registered here with the weekday fields, but its wrapper property is declared
        /// last. Declaration order does not matter, because static fields are initialized before
        /// any instance is created.
        /// </summary>
        public static readonly BindableProperty WebsiteProperty =
            BindableProperty.Create(nameof(Website), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);
        /// <summary>
        /// The seven weekday properties are independent strings with no format check. A day that is
        /// never set reads as null, not as an empty string.
        /// </summary>
        public static readonly BindableProperty BusinessHoursMondayProperty =
            BindableProperty.Create(nameof(BusinessHoursMonday), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);
        public static readonly BindableProperty BusinessHoursTuesdayProperty =
            BindableProperty.Create(nameof(BusinessHoursTuesday), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);
        public static readonly BindableProperty BusinessHoursWednesdayProperty =
            BindableProperty.Create(nameof(BusinessHoursWednesday), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);
        public static readonly BindableProperty BusinessHoursThursdayProperty =
            BindableProperty.Create(nameof(BusinessHoursThursday), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);
        public static readonly BindableProperty BusinessHoursFridayProperty =
            BindableProperty.Create(nameof(BusinessHoursFriday), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);
        public static readonly BindableProperty BusinessHoursSaturdayProperty =
            BindableProperty.Create(nameof(BusinessHoursSaturday), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);
        public static readonly BindableProperty BusinessHoursSundayProperty =
            BindableProperty.Create(nameof(BusinessHoursSunday), typeof(string), typeof(AdditionalContactInfo), null, BindingMode.OneTime);

        public string BusinessHoursMonday
        {
            get { return (string)GetValue(BusinessHoursMondayProperty); }
            set { SetValue(BusinessHoursMondayProperty, value); }
        }
        public string BusinessHoursTuesday
        {
            get { return (string)GetValue(BusinessHoursTuesdayProperty); }
            set { SetValue(BusinessHoursTuesdayProperty, value); }
        }
        public string BusinessHoursWednesday
        {
            get { return (string)GetValue(BusinessHoursWednesdayProperty); }
            set { SetValue(BusinessHoursWednesdayProperty, value); }
        }
        public string BusinessHoursThursday
        {
            get { return (string)GetValue(BusinessHoursThursdayProperty); }
            set { SetValue(BusinessHoursThursdayProperty, value); }
        }
        public string BusinessHoursFriday
        {
            get { return (string)GetValue(BusinessHoursFridayProperty); }
            set { SetValue(BusinessHoursFridayProperty, value); }
        }
        public string BusinessHoursSaturday
        {
            get { return (string)GetValue(BusinessHoursSaturdayProperty); }
            set { SetValue(BusinessHoursSaturdayProperty, value); }
        }
        public string BusinessHoursSunday
        {
            get { return (string)GetValue(BusinessHoursSundayProperty); }
            set { SetValue(BusinessHoursSundayProperty, value); }
        }
        /// <summary>
        /// Website is the wrapper for WebsiteProperty, registered above with the weekday hours.
        /// </summary>
        public string Website
        {
            get { return (string)GetValue(WebsiteProperty); }
            set { SetValue(WebsiteProperty, value); }
        }

        /// <summary>
        /// InitializeComponent builds the children defined in the XAML. The XamlCompilation
        /// attribute makes that markup compiled at build time instead of parsed at run time. Code
        /// that touches those children must run after this call.
        /// </summary>
        public AdditionalContactInfo()
        {
            InitializeComponent();
        }
    }
}
