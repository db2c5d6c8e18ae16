using LorbeNo.Views;
using Xamarin.Forms;

namespace LorbeNo.Droid
{
    public partial class MainActivity
    {
        /// <summary>The Calls tab's page, the first tab of MainTabbedPage.</summary>
        private PhoneRecordsListViewPage GetPhoneRecordsListViewPage()
        {
            var tabs = (TabbedPage)Xamarin.Forms.Application.Current.MainPage;
            return (PhoneRecordsListViewPage)((NavigationPage)tabs.Children[0]).RootPage;
        }
    }
}
