/*
 * Sets the shared App.dont_back_out_of_this_page flag when constructed and clears it whenever the
 * page disappears from view.
 */
using Xamarin.Forms;

namespace FindWiz
{
    public partial class Documentation_for_Scan_screen : ContentPage
    {
        public Documentation_for_Scan_screen()
        {
            InitializeComponent();
            App.dont_back_out_of_this_page = true;
        }

        protected override void OnDisappearing()
        {
            App.dont_back_out_of_this_page = false;
        }
    }
}
