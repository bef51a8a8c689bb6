/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FindWiz.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Documentation_For_Privacy : ContentPage
    {
        public Documentation_For_Privacy()
        {
            // Without this call, the controls declared in XAML are never created.
            InitializeComponent();
        }
    }
}
