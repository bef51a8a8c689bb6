using System;
using System.IO;
using System.Linq;
using FindWiz.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using Xunit;

// The tests that drive the app share its static state, the UI loop and Application.Current: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FindWiz.Tests
{
    // Every page of FindWiz opened the way a user reaches it: from the app's main menu, the search screen,
    // the hits list and the Scan a File screen.
    [Collection("App")]
    public class PagesTests
    {
        readonly UiLoop loop = UiLoop.Install();

        public PagesTests()
        {
            Environment.SetEnvironmentVariable("FINDWIZ_APP_DATA", Directory.CreateTempSubdirectory().FullName);
            Host.Reset();
            while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync();
            App.Premium_Is_Purchased = false;
            App.P_set_sw_3 = "";
        }

        App Start()
        {
            var app = new App();
            app.SendStart();
            loop.Pump();
            return app;
        }

        // The user taps the button, image button or toolbar item with this text, x:Name or image on the page on top.
        void Tap(string what)
        {
            var page = Host.TopPage;
            var item = page.ToolbarItems.FirstOrDefault(t => t.Text == what || Host.NameOf(t) == what);
            if (item != null) item.Activate();
            else Host.VisibleViews(page).OfType<IButtonController>().First(b => Is(b, what)).SendClicked();
            loop.Pump();
        }

        static bool Is(IButtonController b, string what) => Host.NameOf((Element)b) == what || b switch
        {
            Button button => button.Text == what || (button.ImageSource as FileImageSource)?.File == what,
            ImageButton image => (image.Source as FileImageSource)?.File == what,
            _ => false
        };

        T Opens<T>(string what) where T : Page
        {
            Tap(what);
            return Assert.IsType<T>(Host.TopPage);
        }

        // The arrow in the navigation bar.
        void Arrow()
        {
            Host.TopPage.Navigation.PopAsync();
            loop.Pump();
        }

        [Fact]
        public void The_main_menu_reaches_the_search_screen_About_the_EULA_and_the_privacy_policy()
        {
            var main = Assert.IsType<MainPage>(Start().MainPage);
            Assert.IsType<ItemsPage>(Host.TopPage);

            main.IsPresented = true;
            Opens<AboutPage>("About");
            Tap("xamarin_logo.png");   // the website image
            Assert.Equal("https://www.app-maker.example/", Host.OpenedUris.Single().ToString());
            main.IsPresented = true;
            Opens<Documentation_for_EULA>("EULA");
            main.IsPresented = true;
            Opens<Documentation_For_Privacy>("Privacy Policy");
            main.IsPresented = true;
            Opens<ItemsPage>("Search");
        }

        [Fact]
        public void The_search_screen_opens_its_guides_options_folder_picker_and_drive_list()
        {
            Start();
            Opens<Documentation_for_the_App>("TB_1"); Arrow();
            Opens<Documentation_For_Plugins_Used>("TB_2"); Arrow();
            Opens<Documentation_For_Extra_Features>("TB_3"); Arrow();
            Opens<Documentation_for_Search_Term>("info_button_bevelled35.png"); Arrow();

            Opens<SearchOptions>("MoreSearchOption");
            Opens<Documentation_for_Options_Screen>("info_button_bevelled35.png"); Arrow();
            Host.Back();
            loop.Pump();

            Opens<Info_On_Current_Drive_Locations>("OR Select a Drive");
            Host.Back();
            loop.Pump();

            Opens<Folder_Picker>("Select a Start Folder");
            Opens<Documentation_for_Start_Folder_Selection>("info_button_bevelled35.png"); Arrow();

            // Cloud drives are a premium feature: unpaid, the picker says so; paid, the page opens.
            Tap("Cloud");
            Assert.Equal("PREMIUM FEATURE ONLY:", Host.Dialogs.Single().Title);
            Host.Dialogs.Single().Answer(true);
            App.Premium_Is_Purchased = true;
            App.P_set_sw_3 = "sw_45454_wh3";
            Opens<Cloud_Mapping_Options>("Cloud");
        }

        [Fact]
        public void A_search_opens_the_hits_list_its_guide_the_skipped_files_and_Scan_a_File_with_its_guide()
        {
            var folder = Path.Combine("/storage/emulated/0", "pages-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "REPORT.TXT"), "a quokka in a file with an upper-case extension");
            File.WriteAllText(Path.Combine(folder, "old.doc"), "an old quokka");
            Preferences.Set("First_Run_Of_This_Program", false);
            Preferences.Set("Start_Search_Folder", folder);
            Preferences.Set("Start_Folder_Selected", true);
            Preferences.Set("Cbox2_Status", true);   // txt
            Preferences.Set("Cbox3_Status", true);   // doc
            Start();

            Host.TopPage.FindByName<Entry>("Search_Term").Text = "quokka";
            var hits = Opens<HitsRunningTotals>("Start_Search");
            Assert.True(loop.Pump(() => hits.FindByName<VisualElement>("End_Search_label").IsVisible, 60000));

            Opens<Documentation_For_Search_Screen>("TB_2"); Arrow();

            var skipped = Opens<BadFilesDisplay>("Bad_Files_button");
            Assert.Contains(Host.VisibleViews(skipped).OfType<Label>(), l => l.Text == Path.Combine(folder, "old.doc"));
            Tap("Close");
            Assert.Same(hits, Host.TopPage);

            var row = hits.FindByName<Grid>("Hits_grid").Children.OfType<Label>().Single(l => l.FormattedText.ToString().Contains("REPORT.TXT"));
            Host.Tap(row);
            Assert.True(loop.Pump(() => Host.TopPage is Scan_A_File));
            Opens<Documentation_for_Scan_screen>("info_button_bevelled35.png");
        }
    }
}
