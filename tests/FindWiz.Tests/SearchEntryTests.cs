/*
 * Drives the real pages through a Phone helper. Each test seeds files and Preferences, calls
 * phone.Start, then taps named views and answers dialogs. It then checks what the top page, App's
 * static fields and Preferences hold. Dialogs gather in Host.Dialogs, and each answer is followed
 * by a pump of phone.Loop, so the code that awaited the dialog has run before the next assertion.
 * The App collection keeps these tests from running in parallel with other classes that share
 * App's static state.
 */
using System.IO;
using System.Linq;
using FindWiz.Views;
using Plugin.InAppBilling;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace FindWiz.Tests
{
    // The search screen's jobs as a user does them: the start folder (picker, drive cards), the options, the term
    // history, what is premium, and the errors shown before a search starts.
    [Collection("App")]
    public class SearchEntryTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own Phone and
        /// starts from a fresh screen.
        /// </summary>
        readonly Phone phone = new Phone();

        /// <summary>
        /// Checkbox buttons show their state only through the image file name: Check_Ok_icon.png
        /// when checked, and Box_Unchecked32_White.png when unchecked on the options page.
        /// </summary>
        string Box(string name) => ((FileImageSource)phone.View<Button>(name).ImageSource).File;

        /// <summary>
        /// The history picker is the only Picker visible on the top page; Single fails the test if
        /// there are none or several.
        /// </summary>
        Picker History => Host.VisibleViews(phone.Top).OfType<Picker>().Single();

        /// <summary>
        /// The dialog being asserted on is always the newest one, so a dialog opened by answering
        /// another is read next.
        /// </summary>
        PendingDialog Dialog => Host.Dialogs.Last();

        void Answer(string text)
        {
            // A text answer serves prompts such as the A/S/E question and the count of entries to
            // delete.
            Dialog.Answer(text);
            phone.Loop.Pump();
        }

        void Answer(bool accept)
        {
            // A bool answer is OK (true) or Cancel (false) on an alert or a confirm dialog.
            Dialog.Answer(accept);
            phone.Loop.Pump();
        }

        [Fact]
        public void The_folder_picker_explodes_folders_goes_back_and_picks_the_start_folder()
        {
            // Builds a tree with a folder holding a file, an empty folder, and 300 siblings, so
            // that the picker has a long listing to handle.
            var folder = Phone.Folder("pick");
            Directory.CreateDirectory(Path.Combine(folder, "inner"));
            File.WriteAllText(Path.Combine(folder, "inner", "a.txt"), "text");
            Directory.CreateDirectory(Path.Combine(folder, "empty"));
            for (int i = 0; i < 300; i++) Directory.CreateDirectory(Path.Combine(folder, "more" + i));   // the picker opens again after listing them
            phone.Start();

            // Cancelled at once, the picker selects no start folder.
            phone.Opens<Folder_Picker>("Select a Start Folder");
            phone.Tap("Cancel");
            // A cancelled first pick must leave the start-folder label hidden and
            // Start_Folder_Selected false.
            Assert.False(phone.View<Label>("Plabel").IsVisible);
            Assert.False(Preferences.Get("Start_Folder_Selected", false));

            phone.Opens<Folder_Picker>("Select a Start Folder");
            // Navigation goes down one label at a time from the storage root to the test folder.
            phone.TapLabel("/storage/emulated");
            phone.TapLabel(Path.GetFileName(folder));
            phone.TapLabel("empty");
            // An empty folder is refused with an alert rather than being entered. The test answers
            // the alert so that the picker stays usable.
            Assert.Equal("This folder is empty. It cannot be selected.", Dialog.Message);
            Answer(true);
            phone.TapLabel("inner");
            // Entering a folder lists its files as labels too, so a.txt appears.
            Assert.Contains(Host.VisibleViews(phone.Top).OfType<Label>(), l => l.Text == "a.txt");
            phone.Tap("<- Previous Folder");
            // Previous Folder returns to the parent, which Current_Displayed_Parent then names.
            Assert.Equal(folder, phone.View<Label>("Current_Displayed_Parent").Text);
            // Pick takes the folder named in Current_Displayed_Parent, closes the popup and
            // returns to ItemsPage.
            phone.Tap("Click to Pick: ");

            var plabel = phone.View<Label>("Plabel");
            Assert.IsType<ItemsPage>(phone.Top);
            Assert.True(plabel.IsVisible);
            Assert.Equal(folder, plabel.Text);
            // One pick writes both the start folder and the first drive slot, Drive01, which is
            // what the drive cards list.
            Assert.Equal(folder, Preferences.Get("Start_Search_Folder", ""));
            Assert.Equal(folder, Preferences.Get("Drive01", ""));
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            // Back to Root shows the drives again; Cancel leaves the start folder as it was.
            phone.Opens<Folder_Picker>("Select a Start Folder");
            phone.TapLabel("/storage/emulated");
            phone.Tap("Back to Root");
            // The Back to Root button hides itself once the root listing is shown.
            Assert.False(phone.View<Button>("Go_To_Root_Button").IsVisible);
            phone.Tap("Cancel");
            Assert.Equal(folder, phone.View<Label>("Plabel").Text);

            // The storage root picked as it is listed is its folder 0.
            phone.Opens<Folder_Picker>("Select a Start Folder");
            phone.TapLabel("/storage/emulated");
            phone.Tap("Click to Pick: ");
            // Picking while the storage root is listed stores /storage/emulated/0, not
            // /storage/emulated itself.
            Assert.Equal("/storage/emulated/0", Preferences.Get("Start_Search_Folder", ""));
        }

        [Fact]
        public void Tapping_a_drive_card_makes_it_the_start_folder()
        {
            string first = Phone.Folder("drive1"), second = Phone.Folder("drive2");
            // Two drive slots are seeded with the first already marked as the selected start
            // folder, so the card tap must replace it.
            Preferences.Set("Drive01", first);
            Preferences.Set("Drive02", second);
            Preferences.Set("Start_Search_Folder", first);
            Preferences.Set("Start_Folder_Selected", true);
            phone.Start();

            phone.Opens<Info_On_Current_Drive_Locations>("OR Select a Drive");
            phone.TapLabel(second);

            Assert.IsType<ItemsPage>(phone.Top);
            Assert.Equal(second, phone.View<Label>("Plabel").Text);
            // Tapping a card updates both the visible label and the saved Start_Search_Folder.
            Assert.Equal(second, Preferences.Get("Start_Search_Folder", ""));
        }

        [Fact]
        public void Options_are_saved_and_shown_again_at_the_next_start_and_bad_numbers_are_refused()
        {
            phone.Start();
            phone.Opens<SearchOptions>("MoreSearchOption");
            phone.Tap("Cbox2");
            phone.Tap("Cbox4");
            var context = phone.View<Entry>("Hits_Context_Lenght");
            // Each numeric option shows its own error label as soon as the text changes. The
            // ranges are 100 to 360 for context length, 1 to 10 for the wildcard and 100 to 300
            // for hits per file. 400 and 301 are just outside their ranges, and 0 is just below
            // its range.
            context.Text = "400";
            Assert.Equal("This value must be 100 to 360", phone.View<Label>("Hits_Context_Lenght_error_message").Text);
            context.Text = "200";
            // A valid value empties the error label again.
            Assert.Equal("", phone.View<Label>("Hits_Context_Lenght_error_message").Text);
            phone.View<Entry>("Wildcard_Lenght").Text = "x";
            Assert.Equal("Please enter a Numeric Digit", phone.View<Label>("Wildcard_Lenght_error_message").Text);
            phone.View<Entry>("Wildcard_Lenght").Text = "0";
            Assert.Equal("This value must be 1 to 10", phone.View<Label>("Wildcard_Lenght_error_message").Text);
            phone.View<Entry>("Wildcard_Lenght").Text = "3";
            phone.View<Entry>("Max_Hits_In_A_File").Text = "301";
            Assert.Equal("This value must be 100 to 300", phone.View<Label>("Max_Hits_In_A_File_error_message").Text);
            phone.View<Entry>("Max_Hits_In_A_File").Text = "250";
            phone.Back();
            Assert.IsType<ItemsPage>(phone.Top);

            // The next start reads them back from the settings.
            App.Cbox2_Status = App.Cbox4_Status = false;
            App.hit_context_lenght = App.Wildcard_lenght = App.Max_Hits_In_A_File = 0;
            phone.Start();
            // Waiting for the premium button makes sure the start-up check has finished before the
            // options page opens.
            phone.Loop.Pump(() => phone.View<Button>("Buy_Premium_Button").IsVisible);   // the start-up premium check is done
            phone.Opens<SearchOptions>("MoreSearchOption");
            Assert.Equal(("Check_Ok_icon.png", "Check_Ok_icon.png", "Box_Unchecked32_White.png"), (Box("Cbox2"), Box("Cbox4"), Box("Cbox3")));
            Assert.Equal("UnSelect All\nFile Types", phone.View<Button>("SelAll").Text);
            Assert.Equal(("200", "3", "250"), (phone.View<Entry>("Hits_Context_Lenght").Text, phone.View<Entry>("Wildcard_Lenght").Text, phone.View<Entry>("Max_Hits_In_A_File").Text));
            // The grid row height is derived from the context length: a context length of 200
            // gives a row height of 160.
            Assert.Equal((200, 160, 3, 250), (App.hit_context_lenght, App.required_grid_row_height, App.Wildcard_lenght, App.Max_Hits_In_A_File));
        }

        [Fact]
        public void Select_all_leaves_out_PDF_and_EPUB_which_are_searched_alone()
        {
            // These are the types that Select All turns on; Cbox9 and Cbox10, the PDF and EPUB
            // boxes, are absent.
            string[] types = { "Cbox2", "Cbox3", "Cbox5", "Cbox6", "Cbox7", "Cbox8", "Cbox11", "Cbox12", "Cbox13", "Cbox14", "Cbox15" };
            phone.Start();
            phone.Opens<SearchOptions>("MoreSearchOption");

            phone.Tap("SelAll");
            Assert.All(types, t => Assert.Equal("Check_Ok_icon.png", Box(t)));
            Assert.Equal(("Box_Unchecked32_White.png", "Box_Unchecked32_White.png"), (Box("Cbox9"), Box("Cbox10")));
            // PDF is refused while any other type is selected, and an alert explains why.
            phone.Tap("Cbox9");
            Assert.Equal("You must not select any other file types to search when searching PDF files.", Dialog.Message);
            Answer(true);

            // After UnSelect All, PDF may be chosen, and then nothing else.
            phone.Tap("SelAll");   // UnSelect All
            phone.Tap("Cbox9");
            // With nothing else selected, PDF turns on silently.
            Assert.Empty(Host.Dialogs);
            Assert.True(App.Cbox9_Status);
            phone.Tap("Cbox2");
            Assert.Equal("Unselect PDF files if you wish to search any other file types.", Dialog.Message);
            Answer(true);
            // Once PDF is on, any other type is refused and stays off.
            Assert.False(App.Cbox2_Status);

            phone.Tap("Cbox9");   // PDF off again
            phone.Tap("Cbox10");
            phone.Tap("Cbox3");
            Assert.Equal("Unselect EPUB files if you wish to search any other file types.", Dialog.Message);
            // EPUB follows the same rule: with it on, TXT (Cbox3) is refused.
            Assert.Equal((true, false), (App.Cbox10_Status, App.Cbox3_Status));
        }

        [Fact]
        public void A_searched_term_joins_the_history_and_picking_it_puts_it_back_in_the_entry()
        {
            var folder = Phone.Folder("history");
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a fox");
            // History is stored as one string with U+0005 after each term, listed newest first.
            Preferences.Set("Terms_List_For_Preferences", "beta\u0005alpha\u0005");
            phone.Start(folder, "Cbox2");

            phone.Search("fox");
            phone.Tap("New_Search_button");

            // The new term goes to the front, ahead of the terms loaded from Preferences.
            Assert.Equal(new[] { "fox", "beta", "alpha" }, History.ItemsSource.Cast<string>());
            Assert.Equal("Select one of 3 Previous Searches", History.Title);
            phone.View<Entry>("Search_Term").Text = "other";
            // Choosing an entry overwrites whatever the user had typed, so other becomes alpha.
            History.SelectedIndex = 2;
            phone.Loop.Pump();
            Assert.Equal("alpha", phone.View<Entry>("Search_Term").Text);
        }

        [Fact]
        public void Clearing_the_history_deletes_all_or_n_terms_from_the_start_or_the_end()
        {
            // There are four terms, newest first, so S removes from the delta end and E removes
            // from the alpha end.
            Preferences.Set("Terms_List_For_Preferences", "delta\u0005gamma\u0005beta\u0005alpha\u0005");
            phone.Start();
            string[] Terms() => History.ItemsSource.Cast<string>().ToArray();

            phone.Tap("TB_4");
            // Any answer other than A, S or E brings up an alert offering OK to retry or Cancel to
            // give up.
            Answer("X");
            Assert.Equal("You must enter A, S or E", Dialog.Message);
            Answer(false);   // Cancel: nothing deleted
            Assert.Empty(Host.Dialogs);

            phone.Tap("TB_4");
            Answer("X");
            Answer(true);    // OK: asked again
            Answer("S");
            Assert.Equal("Enter the number of entries to delete", Dialog.Message);
            Answer("1");
            // S with 1 removes the newest term, delta.
            Assert.Equal(new[] { "gamma", "beta", "alpha" }, Terms());

            phone.Tap("TB_4");
            Answer("E");
            Answer("1");
            // E with 1 removes the oldest term, alpha.
            Assert.Equal(new[] { "gamma", "beta" }, Terms());

            phone.Tap("TB_4");
            Answer("S");
            Answer("x");     // not a number: nothing deleted
            Assert.Equal(new[] { "gamma", "beta" }, Terms());

            phone.Tap("TB_4");
            Answer("A");
            Assert.Empty(Terms());
            Assert.Equal("No Previous Searches", History.Title);
            // The default of a single space proves that the key was written as an empty string,
            // not merely left missing.
            Assert.Equal("", Preferences.Get("Terms_List_For_Preferences", " "));
        }

        [Fact]
        public void Unpaid_the_purchase_is_refused_the_ads_show_and_premium_features_say_so()
        {
            phone.Start();
            // Without a recorded purchase, the start-up check shows the buy button and the ad
            // banner.
            Assert.True(phone.Loop.Pump(() => phone.View<Button>("Buy_Premium_Button").IsVisible));
            Assert.True(phone.View<View>("ADMOB_Banner").IsVisible);

            var about = phone.Opens<AboutPage>("Buy_Premium_Button");
            phone.Tap("Pay_For_Premium_Version");
            while (Host.Dialogs.Count > 0) Answer(true);   // without a network: "You must connect to the internet"
            Assert.False(App.Premium_Is_Purchased);
            Assert.False(about.FindByName<Label>("Premium_Version_Purchased_Label").IsVisible);
            phone.Back();

            // The background is captured so the test can show that a refused colour menu leaves it
            // unchanged.
            var background = phone.Top.BackgroundColor;
            phone.Tap("TB_5");
            Assert.Equal("PREMIUM FEATURE ONLY:", Dialog.Title);
            Answer(true);
            // Refusing TB_5 also means the colour choices such as Gold are never shown.
            Assert.Empty(Host.VisibleViews(phone.Top).OfType<Button>().Where(b => b.Text == "Gold"));
            Assert.Equal(background, phone.Top.BackgroundColor);

            phone.Tap("Search_All_Drives");
            Assert.Equal("PREMIUM FEATURE ONLY:", Dialog.Title);
            Answer(true);
            // The refused premium switch stays off.
            Assert.False(App.Search_All_Drives_Status);

            phone.Opens<SearchOptions>("MoreSearchOption");
            phone.Tap("Cbox18");
            Assert.Equal("PREMIUM FEATURE ONLY:", Dialog.Title);
            // Premium option boxes are blocked at the tap, before their status changes.
            Assert.False(App.Cbox18_Status);
        }

        [Fact]
        public void A_recorded_purchase_makes_the_app_premium_at_start_up()
        {
            // The recorded purchase carries the app's own product id in the Purchased state, which
            // check_for_premium_version accepts at start-up.
            CrossInAppBilling.RecordPurchase(new InAppBillingPurchase { ProductId = App.AppProdID, State = PurchaseState.Purchased });
            phone.Start();
            // Pumps until the premium check returns true, then once more so that the page can hide
            // the buy button and the banner.
            Assert.True(phone.Loop.Pump(() => App.check_for_premium_version()));
            phone.Loop.Pump();
            Assert.False(phone.View<Button>("Buy_Premium_Button").IsVisible);
            Assert.False(phone.View<View>("ADMOB_Banner").IsVisible);

            phone.Tap("TB_5");
            phone.Tap("Gold");
            Assert.Equal(Color.Gold, phone.Top.BackgroundColor);
            // The chosen colour is saved as hex so that a later start can restore it.
            Assert.Equal(Color.Gold.ToHex(), Preferences.Get("User_Picked_Background", ""));
            phone.Tap("TB_6");   // the original colour again
            // #5f9ea0 is the page's default background, which TB_6 brings back.
            Assert.Equal(Color.FromHex("#5f9ea0"), phone.Top.BackgroundColor);

            phone.Tap("Search_All_Drives");
            Assert.True(App.Search_All_Drives_Status);
        }

        [Fact]
        public void Search_errors_show_as_alerts_and_a_doubled_quote_in_a_popup()
        {
            var folder = Phone.Folder("errors");
            Preferences.Set("Drive01", folder);
            phone.Start();
            var term = phone.View<Entry>("Search_Term");

            phone.Tap("Start_Search");
            // Each refusal is an alert whose title and message split the error, so the term
            // appears in the title.
            Assert.Equal(("Search term error:", "You must enter a search term"), (Dialog.Title, Dialog.Message));
            Answer(true);

            term.Text = "a";
            phone.Tap("Start_Search");
            Assert.Equal(("Term a", "is less than 2 positions long."), (Dialog.Title, Dialog.Message));
            Answer(true);

            // A doubled quote is not an alert but a popup. Its formatted label splits the term
            // into spans so the second quote can be marked in red.
            term.Text = "ab\"\"cd";
            phone.Tap("Start_Search");
            Assert.Empty(Host.Dialogs);
            var spans = Host.VisibleViews(phone.Top).OfType<Label>().Single(l => l.FormattedText != null).FormattedText.Spans;
            Assert.Equal(("ab", "\"", "\"cd"), (spans[1].Text, spans[2].Text, spans[3].Text));
            Assert.Equal(Color.Red, spans[2].BackgroundColor);
            // Ok closes the popup and returns to ItemsPage, with no search started.
            phone.Tap("Ok");
            Assert.IsType<ItemsPage>(phone.Top);

            term.Text = "\"red fox\"x";   // the x right after the phrase is a term of its own
            phone.Tap("Start_Search");
            // The phrase's closing quote ends it, so x is checked as a separate, one-character
            // term.
            Assert.Equal(("Term x", "is less than 2 positions long."), (Dialog.Title, Dialog.Message));
            Answer(true);

            term.Text = "fox  ";   // a doubled space is made one
            Assert.Equal("fox ", term.Text);
            term.Text = "fox";
            phone.Tap("Start_Search");
            // Drive01 alone does not select a start folder; only a pick or a card tap does.
            Assert.Equal("You must select a start Folder", Dialog.Title);
            Answer(true);

            phone.Opens<Info_On_Current_Drive_Locations>("OR Select a Drive");
            phone.TapLabel(folder);
            phone.Tap("Start_Search");
            // Once the folder is set, the last check is that at least one file type is selected.
            Assert.Equal("You must select at least one file type to search.", Dialog.Title);
            Answer(true);
            Assert.IsType<ItemsPage>(phone.Top);
        }
    }
}
