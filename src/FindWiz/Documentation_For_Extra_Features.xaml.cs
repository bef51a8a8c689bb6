/*
 * Xamarin.Forms page describing the paid features: its constructor fills a label with the price
 * from App.App_Price, and both the constructor and OnDisappearing set shared static App flags to
 * true.
 */
using Xamarin.Essentials;
using PdfSharp.Pdf.Content.Objects;
using ExcelDataReader;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.NetworkInformation;
using Plugin.InAppBilling;

namespace FindWiz
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Documentation_For_Extra_Features : ContentPage
    {
        public Documentation_For_Extra_Features()
        {
            // Must run before Buy_Details_1 is touched, because it creates the XAML-declared
            // label.
            InitializeComponent();

            App.dont_back_out_of_this_page = true;

            Buy_Details_1.Text = "These are the features you get for the nominal fee of $" + App.App_Price + " USD, in addition to removing the ads:";
        }

        protected override void OnDisappearing()
        {
            App.dont_back_out_of_this_page = true;
            App.ItemsPage_Is_Currently_Running = true;
        }
    }
}
