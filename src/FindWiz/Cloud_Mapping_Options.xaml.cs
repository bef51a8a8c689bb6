/*
 * Premium-gated page: the constructor loads the markup, then either shows a registration alert
 * when the premium check fails or programmatically clicks a button from the markup, and
 * Initialize_Connections applies the user's chosen background color.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using Plugin.MtAdmob;

namespace FindWiz
{
    public partial class Cloud_Mapping_Options : ContentPage
    {
        public Cloud_Mapping_Options()
        {
            // Must run first, because it creates the named elements, such as
            // Initialize_Connections_Button, that are used below.
            InitializeComponent();

            //Is this the Premium version?
            if (!App.check_for_premium_version())
            {
                DisplayAlert("PREMIUM FEATURE ONLY:", "This feature plus the other features listed on the main screen Menu are available for the nominal registration fee of $" + App.App_Price + " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");
            }
            else
            {
                ((IButtonController)Initialize_Connections_Button).SendClicked();
            }
        }

        /// <summary>
        /// Has the event-handler signature but awaits nothing and only sets the page background.
        /// </summary>
        private async void Initialize_Connections(object sender, EventArgs args)
        {
            //Change the background color
            BackgroundColor = App.User_Picked_Background;
        }
    }
}
