/*
 * Shows the search documentation page, sets the shared App.dont_back_out_of_this_page flag while
 * it is open, clears the flag when the page disappears, and consumes back-button presses.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Rg.Plugins.Popup.Pages;

namespace FindWiz
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Documentation_For_Search_Screen : ContentPage
	{

        public Documentation_For_Search_Screen ()
		{
            InitializeComponent ();


            App.dont_back_out_of_this_page = true;
        }

        protected override void OnDisappearing()
        {
            App.dont_back_out_of_this_page = false;
        }


        protected override bool OnBackButtonPressed() //for top menu back arrow - disable the back button
        {
            base.OnBackButtonPressed();

            // Returning true marks the back press as handled, so the page stays open.
            return true;
        }

    }
}
