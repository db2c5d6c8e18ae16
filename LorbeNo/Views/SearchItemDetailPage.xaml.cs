/*
 * Displays one search result by pointing the XAML-declared bindings of the page at the view model
 * given to its constructor.
 */
using LorbeNo.ViewModels;
using LorbeNo.ContentViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchItemDetailPage : ContentPage
    {
        public SearchItemDetailPage(SearchItemViewModel searchItem)
        {
            InitializeComponent();
            // Each binding in the page's XAML resolves its path against this item.
            BindingContext = searchItem;
        }
    }
}
