using System.Windows.Input;

namespace LorbeNo.ViewModels
{
    /// <summary>One past record of a number's or an organization's history.</summary>
    public class HistoryItemViewModel : BaseViewModel
    {
        public string ArchiveDate { get; }
        public string TransitionName { get; }
        public ICommand CopyRecordCommand { get; }
    }
}
