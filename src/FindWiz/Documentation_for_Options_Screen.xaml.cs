/*
 * Shows a page that sets the shared App flag while it is on screen, clears that flag when it
 * disappears, and handles the back button so it does not leave.
 */
using Xamarin.Forms;

namespace FindWiz
{
    public partial class Documentation_for_Options_Screen : ContentPage
    {
        public Documentation_for_Options_Screen()
        {
            InitializeComponent();
            App.dont_back_out_of_this_page = true;
        }

        protected override void OnDisappearing()
        {
            // Reset here so the flag stays set only while this page is shown.
            App.dont_back_out_of_this_page = false;
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            //  Don't let the user backout of this page.
            return true;
        }
    }
}
