/*
 * Walks FindWiz's navigation through the Phone helper: each test starts the app, taps buttons,
 * toolbar items or images by name, text or image file, and asserts the type of the page left on
 * top. Opens taps and checks the new top page in one step. Arrow pops a page through its
 * Navigation, and Back uses the device back button. Each visit therefore returns to the page where
 * the next tap expects to be.
 */
using System.IO;
using System.Linq;
using FindWiz.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace FindWiz.Tests
{
    // Every page of FindWiz opened the way a user reaches it: from the app's main menu, the search screen,
    // the hits list and the Scan a File screen.
    [Collection("App")]
    public class PagesTests
    {
        readonly Phone phone = new Phone();

        [Fact]
        public void The_main_menu_reaches_the_search_screen_About_the_EULA_and_the_privacy_policy()
        {
            phone.Start();
            // The root is the flyout MainPage, while the page on top is the search screen.
            var main = Assert.IsType<MainPage>(Application.Current.MainPage);
            Assert.IsType<ItemsPage>(Host.TopPage);
            // On a first launch the start's permission requests are answered later: a grant clears the flags it set.
            App.App_Cannot_Run_Because_Read_Permission_Not_Granted = App.Write_Permission_Not_Granted = true;
            // Request code 1, with both storage permissions answered as granted.
            new FindWiz.Droid.MainActivity().OnRequestPermissionsResult(1, new[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage },
                new[] { Android.Content.PM.Permission.Granted, Android.Content.PM.Permission.Granted });
            Assert.False(App.App_Cannot_Run_Because_Read_Permission_Not_Granted || App.Write_Permission_Not_Granted);

            // IsPresented is set again before each menu item, so that the flyout's entries are
            // among the views Tap looks through.
            main.IsPresented = true;
            phone.Opens<AboutPage>("About");
            phone.Tap("xamarin_logo.png");   // the website image
            // The tap is expected to open exactly one URI.
            Assert.Equal("https://www.app-maker.example/", Host.OpenedUris.Single().ToString());
            main.IsPresented = true;
            phone.Opens<Documentation_for_EULA>("EULA");
            main.IsPresented = true;
            phone.Opens<Documentation_For_Privacy>("Privacy Policy");
            main.IsPresented = true;
            phone.Opens<ItemsPage>("Search");
        }

        [Fact]
        public void The_search_screen_opens_its_guides_options_folder_picker_and_drive_list()
        {
            phone.Start();
            // Each guide is pushed and then popped with the arrow, so the search screen is on top
            // for the next tap.
            phone.Opens<Documentation_for_the_App>("TB_1"); phone.Arrow();
            phone.Opens<Documentation_For_Plugins_Used>("TB_2"); phone.Arrow();
            phone.Opens<Documentation_For_Extra_Features>("TB_3"); phone.Arrow();
            phone.Opens<Documentation_for_Search_Term>("info_button_bevelled35.png"); phone.Arrow();

            // The options screen has its own info button; its guide is popped, then Back leaves
            // the options screen.
            phone.Opens<SearchOptions>("MoreSearchOption");
            phone.Opens<Documentation_for_Options_Screen>("info_button_bevelled35.png"); phone.Arrow();
            phone.Back();

            phone.Opens<Info_On_Current_Drive_Locations>("OR Select a Drive");
            phone.Back();

            phone.Opens<Folder_Picker>("Select a Start Folder");
            phone.Opens<Documentation_for_Start_Folder_Selection>("info_button_bevelled35.png"); phone.Arrow();

            // Cloud drives are a premium feature: unpaid, the picker says so; paid, the page opens.
            phone.Tap("Cloud");
            Assert.Equal("PREMIUM FEATURE ONLY:", Host.Dialogs.Single().Title);
            Host.Dialogs.Single().Answer(true);
            Phone.Paid();
            phone.Opens<Cloud_Mapping_Options>("Cloud");
            phone.Back();
            phone.Tap("Cancel");   // the search screen waits for the picker to close
            Assert.IsType<ItemsPage>(phone.Top);
        }

        [Fact]
        public void A_search_opens_the_hits_list_its_guide_the_skipped_files_and_Scan_a_File_with_its_guide()
        {
            var folder = Phone.Folder("pages");
            // The upper-case extension checks that .TXT is still searched as txt.
            File.WriteAllText(Path.Combine(folder, "REPORT.TXT"), "a quokka in a file with an upper-case extension");
            File.WriteAllText(Path.Combine(folder, "old.doc"), "an old quokka");
            phone.Start(folder, "Cbox2", "Cbox3");   // txt, doc

            var hits = phone.Search("quokka");

            phone.Opens<Documentation_For_Search_Screen>("TB_2"); phone.Arrow();

            // old.doc, written as plain text, is expected among the skipped files under its full
            // path.
            var skipped = phone.Opens<BadFilesDisplay>("Bad_Files_button");
            Assert.Contains(Host.VisibleViews(skipped).OfType<Label>(), l => l.Text == Path.Combine(folder, "old.doc"));
            phone.Tap("Close");
            // Close returns to the same hits page instance, not a new one.
            Assert.Same(hits, Host.TopPage);

            // The REPORT.TXT row is picked by its file name and tapped to open Scan a File.
            var row = hits.FindByName<Grid>("Hits_grid").Children.OfType<Label>().Single(l => l.FormattedText.ToString().Contains("REPORT.TXT"));
            Host.Tap(row);
            Assert.True(phone.Loop.Pump(() => Host.TopPage is Scan_A_File));
            phone.Opens<Documentation_for_Scan_screen>("info_button_bevelled35.png");
        }
    }
}
