/*
 * Code-behind for a tabbed page whose tabs are declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {
        public MainTabbedPage()
        {
            // Loads the XAML-declared tabs, which are absent before this call.
            InitializeComponent();
        }
    }
}
