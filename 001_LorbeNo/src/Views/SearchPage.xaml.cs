using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        public SearchPage()
        {
            InitializeComponent();
        }
    }
}
