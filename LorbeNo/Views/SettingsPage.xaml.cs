/*
 * After the XAML loads, binds a new SettingsViewModel, which reads the local database version at
 * that moment.
 */
using LorbeNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorbeNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            BindingContext = new SettingsViewModel();
        }
    }
}
