using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FindWiz
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Documentation_for_the_App : ContentPage
    {
        public Documentation_for_the_App()
        {
            InitializeComponent();
            App.dont_back_out_of_this_page = true;
        }

        // fires when user ends this page either by back button (from hardware or on screen), 
        // or by Menu selection.
        protected override void OnDisappearing()
        {
            App.dont_back_out_of_this_page = true;
            App.ItemsPage_Is_Currently_Running = true;
        }
    }
}
