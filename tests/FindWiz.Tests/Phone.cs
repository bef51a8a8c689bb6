using System;
using System.IO;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

// The tests that drive the app share its static state, the UI loop and Application.Current: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FindWiz.Tests
{
    // The phone as a test holds it: an app-data folder of its own, FindWiz started by its activity as the device
    // starts it, and a finger that taps what is on the screen on top.
    public class Phone
    {
        /// <summary>
        /// Each Phone installs its own UI loop.
        /// </summary>
        public readonly UiLoop Loop = UiLoop.Install();

        public Phone()
        {
            // A new temporary folder per Phone, so no test sees another's app data.
            Environment.SetEnvironmentVariable("FINDWIZ_APP_DATA", Directory.CreateTempSubdirectory().FullName);
            Host.Reset();
            while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync();
            // The purchase is cleared in all three places, so the start-up store check cannot find
            // one from an earlier test.
            App.Premium_Is_Purchased = false;
            App.P_set_sw_3 = "";
            Plugin.InAppBilling.CrossInAppBilling.ForgetPurchases();
        }

        // A new folder of the test's own in the phone's storage.
        public static string Folder(string name) =>
            Directory.CreateDirectory(Path.Combine("/storage/emulated/0", name + "-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Start()
        {
            new FindWiz.Droid.MainActivity().Create(new Android.OS.Bundle());
            // Pumps so the start-up navigation settles before the page on top is read.
            Loop.Pump();
        }

        public Page Top => Host.TopPage;

        public T View<T>(string name) where T : Element => Top.FindByName<T>(name);

        // The user taps the button, image button or toolbar item with this text, x:Name or image on the page on top.
        public void Tap(string what)
        {
            // Toolbar items are tried first, by text or x:Name.
            var item = Top.ToolbarItems.FirstOrDefault(t => t.Text == what || Host.NameOf(t) == what);
            if (item != null) item.Activate();
            else Host.VisibleViews(Top).OfType<IButtonController>().First(b => Is(b, what)).SendClicked();
            Loop.Pump();
        }

        // The user taps the label showing this text (a folder in the picker, a drive card).
        public void TapLabel(string text)
        {
            // Only labels with a gesture recognizer count, which skips plain labels with the same
            // text.
            Host.Tap(Host.VisibleViews(Top).OfType<Label>().First(l => l.Text == text && l.GestureRecognizers.Count > 0));
            Loop.Pump();
        }

        static bool Is(IButtonController b, string what) => Host.NameOf((Element)b) == what || b switch
        {
            Button button => button.Text == what || (button.ImageSource as FileImageSource)?.File == what,
            ImageButton image => (image.Source as FileImageSource)?.File == what,
            _ => false
        };

        public T Opens<T>(string what) where T : Page
        {
            Tap(what);
            // IsType requires the exact page type, not a subclass.
            return Assert.IsType<T>(Top);
        }

        // The arrow in the navigation bar.
        public void Arrow()
        {
            // PopAsync is not awaited; the pump completes it.
            Top.Navigation.PopAsync();
            Loop.Pump();
        }

        public void Back()
        {
            Host.Back();
            Loop.Pump();
        }

        // Types the term, taps "Start the Search!" and waits for the hits list to say it is done.
        public HitsRunningTotals Search(string term)
        {
            View<Entry>("Search_Term").Text = term;
            var hits = Opens<HitsRunningTotals>("Start_Search");
            // A search gets up to 60 s to finish.
            Assert.True(Loop.Pump(() => hits.FindByName<VisualElement>("End_Search_label").IsVisible, 60000));
            return hits;
        }

        public static System.Collections.Generic.List<string> Rows(HitsRunningTotals hits) =>
            hits.FindByName<Grid>("Hits_grid").Children.OfType<Label>().Select(l => l.FormattedText.ToString()).ToList();

        // The start folder and these options ("Cbox2", ...) saved as the app's screens save them, then the app started
        // (and its store check done: no test may end while its delay is pending).
        public void Start(string folder, params string[] options)
        {
            // Skips the first-run path.
            Xamarin.Essentials.Preferences.Set("First_Run_Of_This_Program", false);
            Xamarin.Essentials.Preferences.Set("Start_Search_Folder", folder);
            Xamarin.Essentials.Preferences.Set("Start_Folder_Selected", true);
            // Each option is saved under its name with "_Status" appended.
            foreach (var option in options) Xamarin.Essentials.Preferences.Set(option + "_Status", true);
            Start();
            // The Pump result is not asserted, so a store check that never finishes does not fail
            // here.
            Loop.Pump(() => View<VisualElement>("Buy_Premium_Button").IsVisible);   // the start-up's store check is done
        }

        // The premium version, as the start-up sets it when the store knows the purchase (Set_APP_for_Premium_Purchased).
        public static void Paid()
        {
            App.Premium_Is_Purchased = true;
            // Sets both values, as the start-up does; the Phone constructor clears both.
            App.P_set_sw_3 = "sw_45454_wh3";
        }
    }
}
