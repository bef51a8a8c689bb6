/*
 * Lists saved drive locations as tappable cards and lets the user pick one as the search start
 * folder. load_text builds a framed label for each stored Preferences entry when the page is
 * created; tapping a label runs OnDriveButtonClicked, which stores the choice in App and
 * Preferences and closes the modal page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FindWiz
{
  public partial class Info_On_Current_Drive_Locations : ContentPage
  {
    public Info_On_Current_Drive_Locations()
    {
      InitializeComponent();
      App.dont_back_out_of_this_page = true;
      BackgroundColor = App.User_Picked_Background;
      load_text();
    }
    protected override void OnDisappearing()
    {
      App.dont_back_out_of_this_page = true;
      App.ItemsPage_Is_Currently_Running = true;
    }

    private void load_text()
    {
      bool reading = true;
      Int32 i = 0;

      while (reading == true)
      {
        i++;
        string theCount = i.ToString();
        if (theCount.Length < 2)
        {
          theCount = "0" + theCount;
        }
        // Pads to two digits, then keeps the last two: 7 gives "07", 12 stays "12", and 100
        // becomes "00".
        theCount = theCount.Substring(theCount.Length - 2);

        string theKey = "Drive" + theCount;
        // Reading stops at the first missing key, so with Drive01 and Drive03 stored, only Drive01
        // is shown.
        if (Preferences.ContainsKey(theKey))
        {
          var stackLayout = new StackLayout();

          string Drive2add = Preferences.Get(theKey, "");

          var frame = new Frame { BorderColor = Color.FromHex("ee4581"), CornerRadius = 15, BackgroundColor = Color.White, WidthRequest = 380, MinimumWidthRequest = 380 };

          Label label = new Label();
          label.Text = Drive2add;
          label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
          label.TextColor = Color.Black;
          var tapGestureRecognizer = new TapGestureRecognizer();
          tapGestureRecognizer.Tapped += (s, e) =>
          {
            OnDriveButtonClicked(s, e);
          };
          label.GestureRecognizers.Add(tapGestureRecognizer);
          stackLayout.Children.Add(label);

          frame.Content = stackLayout;
          main_view_stack.Children.Add(frame);
        }
        else
        {
          return;
        }
      }
    }

    async void OnDriveButtonClicked(object sender, EventArgs args)
    {
      // The recognizer is attached to the label, so sender is that label and its Text is the
      // stored drive string.
      Label buttonSender = (Label)sender;

      App.Start_Folder_Selected = true;
      Preferences.Set("Start_Folder_Selected", App.Start_Folder_Selected);

      App.Start_Search_Folder = buttonSender.Text;
      Preferences.Set("Start_Search_Folder", App.Start_Search_Folder);

      await Navigation.PopModalAsync();
    }
  }
}
