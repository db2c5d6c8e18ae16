/*
 * Shows the device's call log in pages of 30 rows and fetches the next page when the last row
 * appears. Pull-to-refresh or a call to TryUpdateItems rebuilds the list from the first page.
 * Without read-call-log permission it hides the list and shows a layout whose button asks for that
 * permission. Tapping a row opens that call's detail page.
 */
using System;
using System.Collections.ObjectModel;
using LorbeNo.Services;
using LorbeNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneRecordsListViewPage : ContentPage
    {
        private const int PageSize = 30;
        private readonly ObservableCollection<PhoneRecordViewModel> records = new ObservableCollection<PhoneRecordViewModel>();

        public PhoneRecordsListViewPage()
        {
            InitializeComponent();
            RecordsList.ItemsSource = records;
            TryUpdateItems();
        }

        /// <summary>Reloads the call log, e.g. after access to it was granted.</summary>
        public void TryUpdateItems()
        {
            // Posted to the main thread because records is bound to the list, so a caller on any
            // thread may trigger a reload.
            Device.BeginInvokeOnMainThread(() =>
            {
                var hasAccess = DependencyService.Get<IPermissionService>().IsReadCallLogPermissionGranted();
                NoAccessLayout.IsVisible = !hasAccess;
                RecordsList.IsVisible = hasAccess;
                // Clearing first makes LoadNextPage start again at offset 0, since it uses
                // records.Count as the offset.
                records.Clear();
                if (hasAccess)
                    LoadNextPage();
                // Ends the refresh spinner also when access is missing.
                RecordsList.IsRefreshing = false;
            });
        }

        private void LoadNextPage()
        {
            // The offset is the number of rows already shown: after two pages of 30 it asks for
            // rows 60 to 89. An empty result adds nothing.
            foreach (var record in DependencyService.Get<IPhoneRecordsService>().GetPhoneRecordsFromDevice(records.Count, PageSize))
                records.Add(new PhoneRecordViewModel(record));
        }

        /// <summary>The last row coming into view brings the next page.</summary>
        private void RecordsList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Only the last loaded row triggers the load; with 60 rows that is index 59.
            if (e.ItemIndex == records.Count - 1)
                LoadNextPage();
        }

        private void RecordsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again.
            RecordsList.SelectedItem = null;
            Navigation.PushAsync(new PhoneRecordDetailPage((PhoneRecordViewModel)e.Item));
        }

        private void RecordsList_Refreshing(object sender, EventArgs e) => TryUpdateItems();

        private void AllowAccess_Clicked(object sender, EventArgs e) =>
            DependencyService.Get<IPermissionService>().RequestReadCallLogPermission();
    }
}
