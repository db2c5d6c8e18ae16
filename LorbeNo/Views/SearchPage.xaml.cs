/*
 * Searches the directory for the bar's text, shows the total number of matches, and lists matching
 * phone-organization rows in pages of 20. More rows are fetched as the last row appears, until
 * total is reached. The query and total from the last search are kept, so later pages use the same
 * text. Each database read opens and disposes its own unit of work.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LorbeNo.Helpers;
using LorbeNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        private const int PageSize = 20;
        private readonly ObservableCollection<SearchItemViewModel> items = new ObservableCollection<SearchItemViewModel>();
        private string query;
        private int total;

        public SearchPage()
        {
            InitializeComponent();
            ResultList.ItemsSource = items;
        }

        private void QueryBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // A null bar text is searched as an empty string.
            query = QueryBar.Text ?? string.Empty;
            // Clearing makes the first page start at offset 0, since LoadNextPage uses items.Count
            // as the offset.
            items.Clear();
            using (var unitOfWork = DbHelper.CreateUnitOfWork())
                total = unitOfWork.SearchRepository.GetSearchItemsCount(query);
            ResultLabel.Text = string.Format(Resource.SearchResult, total);
            LoadNextPage();
        }

        private void LoadNextPage()
        {
            using var unitOfWork = DbHelper.CreateUnitOfWork();
            // ToList reads the page before the unit of work is disposed.
            foreach (var union in unitOfWork.SearchRepository.SearchPhoneOrganizations(query, items.Count, PageSize).ToList())
                items.Add(new SearchItemViewModel(union));
        }

        /// <summary>The last row in sight loads the next page while there are more.</summary>
        private void ResultList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // With a total of 45, the list grows to 20, then 40, then 45 rows, and stops once
            // items.Count reaches 45.
            if (e.Item == items.Last() && items.Count < total)
                LoadNextPage();
        }

        private void ResultList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((SearchItemViewModel)e.Item).ShowPhoneOrganizationItemCommand.Execute(null);
        }

        private void CreateRequest_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new RequestPhoneCheckPage());
        }
    }
}
