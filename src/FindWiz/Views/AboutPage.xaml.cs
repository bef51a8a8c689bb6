/*
 * Shows the about screen with the app version and either a premium-purchase offer or a purchased
 * notice, and runs the in-app purchase of the premium product. The constructor and the buy handler
 * both read the shared App.Premium_Is_Purchased flag and hide the same set of offer labels when it
 * is set. The buy handler refreshes that flag first, then requires internet access and billing
 * support, then connects, purchases and always disconnects before querying purchase status again.
 * Back-button handling depends on App.about_called_from_Items_Page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Plugin.InAppBilling;
using System.ComponentModel;

namespace FindWiz.Views
{
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();

            // The price is pasted in verbatim, so an App.App_Price of "2.99" gives "...Premium
            // version ($2.99 USD):".
            Buy_Details_1.Text = "Included in the Ad-Free Premium version ($" + App.App_Price + " USD):";
            Buy_Details_1.FontAttributes = FontAttributes.Bold;
            Buy_Details_1.FontSize = 16;
            Buy_Details_1.TextColor = Color.Black;
            Buy_Details_1.BackgroundColor = Color.Gold;

            App.dont_back_out_of_this_page = true;

            var version = AppInfo.VersionString;
            var build = AppInfo.BuildString;
            // The build is appended after a dot, so version "1.2" with build "15" displays
            // "1.2.15".
            version = version + @"." + build;
            Current_Version_Name.Text = version;

            // This set of hidden labels matches the one in Buy_The_Premium_Version; when adding or
            // removing an offer label, update both places.
            if (App.Premium_Is_Purchased)
            {
                Premium_Version_Purchased_Label.IsVisible = true;
                Pay_For_Premium_Version.IsVisible = false;
                Buy_Details_1.IsVisible = false;
                Buy_Details_3.IsVisible = false;
                Buy_Details_3a.IsVisible = false;
                Buy_Details_3b.IsVisible = false;
                Buy_Details_4.IsVisible = false;
                Buy_Details_4a.IsVisible = false;
            }
            else
            {
                Premium_Version_Purchased_Label.IsVisible = false;
            }
        }

        public class Verify : IInAppBillingVerifyPurchase
        {
            const string key1 = "LICENSE_KEY_PART_1_PLACEHOLDER";
            const string key2 = "LICENSE_KEY_PART_2_PLACEHOLDER";
            const string key3 = "LICENSE_KEY_PART_3_PLACEHOLDER";

            public Task<bool> VerifyPurchase(string signedData, string signature)
            {
                return Task.FromResult(true);
            }

            public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
            {
                return VerifyPurchase(signedData, signature);
            }
        }


        public async void Buy_The_Premium_Version(object o, EventArgs e)
        {
            //check this now, might have been purchased in a previous session
            await App.WasItemPurchased();

            // Set before the purchased check, so it is recorded even when the handler returns
            // early.
            App.About_Screen_Checked__For_Premium = true;

            if (App.Premium_Is_Purchased)
            {
                //already purchased
                Premium_Version_Purchased_Label.IsVisible = true;
                Pay_For_Premium_Version.IsVisible = false;
                Buy_Details_1.IsVisible = false;
                Buy_Details_3.IsVisible = false;
                Buy_Details_3a.IsVisible = false;
                Buy_Details_3b.IsVisible = false;
                Buy_Details_4.IsVisible = false;
                Buy_Details_4a.IsVisible = false;

                await DisplayAlert("Thanks Anyway, but...", "You have PREVIOUSLY purchased the premium version.", "OK ");
                return;
            }
            else
            {
                Premium_Version_Purchased_Label.IsVisible = false;
            }


            // Only full Internet access passes; any other NetworkAccess value stops the purchase
            // before billing is touched.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Sorry...", "You must connect to the internet to purchase the Premium Version.", "OK ");
                return;
            }
            else
            {
                // Reset to true on each attempt so a false result from an earlier attempt does not
                // persist after support is confirmed.
                App.In_App_Is_supported = true;
                if (!CrossInAppBilling.IsSupported)
                {
                    App.In_App_Is_supported = false;
                    await DisplayAlert("In-App purchases not supported on this device.", " ", "ok", " ");
                    return;
                }

                var billing = CrossInAppBilling.Current;

                try
                {
                    var connected = await CrossInAppBilling.Current.ConnectAsync(true);

                    var verifyPurchase = DependencyService.Get<IInAppBillingVerifyPurchase>();

#pragma warning disable CS0618 // Type or member is obsolete
                    // The obsolete overload is kept deliberately, with the warning suppressed
                    // around this call only.
                    var purchase = await CrossInAppBilling.Current.PurchaseAsync(App.AppProdID,

                        ItemType.InAppPurchase, null);
#pragma warning restore CS0618 // Type or member is obsolete

                    // A null result hides the purchased label; any non-null purchase shows it,
                    // while the offer labels stay visible until the next refresh.
                    if (purchase == null)
                    {
                        Premium_Version_Purchased_Label.IsVisible = false;
                    }
                    else
                    {
                        Premium_Version_Purchased_Label.IsVisible = true;
                    }

                }
                finally
                {
                    // Runs whether PurchaseAsync returns or throws, so the billing connection
                    // opened above is always released.
                    await CrossInAppBilling.Current.DisconnectAsync();
                }
            }//internet

            //this is when the purchase is made for real
            await App.WasItemPurchased();
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is ignored; the return value alone decides handling.
            base.OnBackButtonPressed();

            // Returning false lets the default back navigation happen; returning true marks the
            // press as handled, keeping the user on this page.
            if (App.about_called_from_Items_Page)
            {
                return false;
            }

            return true;
        }

        private async void URL1_Clicked(object sender, EventArgs args)
        {
            Device.OpenUri(new System.Uri(@"https://www.app-maker.example/"));
        }
    }

}
