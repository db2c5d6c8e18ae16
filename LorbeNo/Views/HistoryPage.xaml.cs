/*
 * Shows a record and its history entries, binding the page to itself so the XAML reads Record and
 * HistoryItems; tapping an entry runs that entry's copy command.
 */
using LorbeNo.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPage : ContentPage
    {
        public string Record { get; }
        public IEnumerable<HistoryItemViewModel> HistoryItems { get; }

        public HistoryPage(string record, IEnumerable<HistoryItemViewModel> historyItems)
        {
            InitializeComponent();

            Record = record;
            HistoryItems = historyItems;

            // Set after both properties are assigned, because they raise no change notification
            // and bindings would otherwise keep the null values.
            BindingContext = this;
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on a null or other-typed item are ignored.
            if (e.Item is HistoryItemViewModel item)
            {
                item.CopyRecordCommand.Execute(null);
            }
        }
    }
}
