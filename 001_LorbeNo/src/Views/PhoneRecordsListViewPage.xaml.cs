using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneRecordsListViewPage : ContentPage
    {
        public PhoneRecordsListViewPage()
        {
            InitializeComponent();
        }

        /// <summary>Reloads the call log, e.g. after access to it was granted.</summary>
        public void TryUpdateItems()
        {
        }
    }
}
