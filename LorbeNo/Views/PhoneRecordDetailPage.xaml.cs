/*
 * Shows one phone record bound to its view model, fetching record info when it has no search
 * items, and opens a check-request form prefilled with its number.
 */
using System;
using PhoneDetectorCommon.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LorbeNo.ViewModels;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneRecordDetailPage : ContentPage
    {
        public PhoneRecordDetailPage(PhoneRecordViewModel phoneRecord)
        {
            InitializeComponent();
            // The click handler casts this context back to get the number.
            BindingContext = phoneRecord;

            // Records that already have search items are not fetched again.
            if (phoneRecord.SearchItems.Count == 0)
                phoneRecord.RetrieveRecordInfo();
        }

        /// <summary>Opens the form that asks the server to check the number.</summary>
        private void RequestForm_Clicked(object sender, EventArgs e) =>
            Navigation.PushAsync(new RequestPhoneCheckPage(new RequestPhoneInfo { PhoneNumber = ((PhoneRecordViewModel)BindingContext).PhoneRecord.PhoneNumber }));
    }
}
