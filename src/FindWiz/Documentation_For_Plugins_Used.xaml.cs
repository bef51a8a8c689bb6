/*
 * A page of outside links: each button handler opens one fixed web address through Device.OpenUri.
 * The page also sets two shared App flags while it is open. The constructor turns the back guard
 * on and marks the items page as not running. OnDisappearing sets the items-page flag back to true
 * and leaves the guard on.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FindWiz
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Documentation_For_Plugins_Used : ContentPage
    {
        public Documentation_For_Plugins_Used()
        {
            InitializeComponent();

            App.dont_back_out_of_this_page = true;

            App.ItemsPage_Is_Currently_Running = false;
        }

        protected override void OnDisappearing()
        {
            App.dont_back_out_of_this_page = true;

            // This undoes the constructor's false, so other code sees the flag set again once this
            // page is no longer shown.
            App.ItemsPage_Is_Currently_Running = true;

        }

        /// <summary>
        /// Each URL handler builds a Uri from a constant string and passes it to Device.OpenUri, so
        /// editing a link means changing only that string.
        /// </summary>
        private async void URL1_Clicked(object sender, EventArgs args)
        {

            Device.OpenUri(new Uri("https://docs.dravitia-it.com/Projects/Dravitia.TextConverter/1.2.2/index.html"));

        }

        private async void URL2_Clicked(object sender, EventArgs args)
        {

            Device.OpenUri(new Uri("https://docs.microsoft.com/en-us/xamarin/xamarin-forms/user-interface/graphics/skiasharp/"));

        }

        private async void URL3_Clicked(object sender, EventArgs args)
        {

            Device.OpenUri(new Uri("http://www.pdfsharp.net/"));

        }

        private async void URL4_Clicked(object sender, EventArgs args)
        {

            Device.OpenUri(new Uri("https://www.vecteezy.com/free-vector/background"));

        }

        private async void URL5_Clicked(object sender, EventArgs args)
        {

            Device.OpenUri(new Uri("https://robin-hale.example/admob-plugin/"));

        }

        private async void URL6_Clicked(object sender, EventArgs args)
        {

            Device.OpenUri(new Uri("https://dana-reed.example/"));

        }
    }
}
