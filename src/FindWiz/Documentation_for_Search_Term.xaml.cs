using Acr.UserDialogs;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DocumentFormat.OpenXml;

namespace FindWiz
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Documentation_for_Search_Term : ContentPage

    {

        public Documentation_for_Search_Term()
        {

            InitializeComponent();

            // Set at construction too, so the flag is already true while this page shows.
            App.dont_back_out_of_this_page = true;


        }

        protected override void OnDisappearing()
        {

            App.dont_back_out_of_this_page = true;   // In case they back out of another page onto this page. We don't need this page to be part of the Back Arrow sequence, and breaks anything keeping us from backing out if it's on the stack

            // Set on every exit from this page, whatever page comes next.
            App.ItemsPage_Is_Currently_Running = true;

        }

    }
}
