using System.Windows.Input;
using LorbeNo.Services;
using PhonesDAL.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorbeNo.ViewModels
{
    /// <summary>One past record of a number's or an organization's history.</summary>
    public class HistoryItemViewModel : BaseViewModel
    {
        public string ArchiveDate { get; }
        public string TransitionName { get; }
        public ICommand CopyRecordCommand { get; }

        /// <summary>A number's history names the organization of each record, an organization's the number.</summary>
        public HistoryItemViewModel(PhoneOrganizationUnion union, bool isPhoneHistory)
        {
            ArchiveDate = union.DeleteDate?.ToLocalTime().ToShortDateString();
            TransitionName = isPhoneHistory ? union.OrganizationName : union.PhoneNumber;
            CopyRecordCommand = new Command(async () =>
            {
                await Clipboard.SetTextAsync(TransitionName);
                DependencyService.Get<INotificationService>().ShowToast(Resource.Copied);
            });
        }
    }
}
