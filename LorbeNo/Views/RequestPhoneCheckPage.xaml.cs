/*
 * Xamarin.Forms page that loads its compiled XAML and binds it to a view model built from the
 * given phone request info.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorbeNo.ViewModels;
using PhoneDetectorCommon.Models;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestPhoneCheckPage : ContentPage
    {
        /// <summary>
        /// Omitting phoneInfo passes null straight to the view model.
        /// </summary>
        public RequestPhoneCheckPage(RequestPhoneInfo phoneInfo = null)
        {
            InitializeComponent();
            BindingContext = new RequestPhoneInfoViewModel(phoneInfo);
        }
    }
}
