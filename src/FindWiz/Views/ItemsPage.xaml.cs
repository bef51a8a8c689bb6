using System;
using System.ComponentModel;
using Xamarin.Forms;
using FindWiz.Views;
using FindWiz.ViewModels;
using System.Collections.Generic;
using Xamarin.Essentials;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Plugin.InAppBilling;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xam.Plugin.SimpleColorPicker;
using TouchTracking;

namespace FindWiz.Views
{
    [DesignTimeVisible(false)]
    public partial class ItemsPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and also used as the page's BindingContext; OnAppearing runs
        /// its load command only while its Items collection is empty.
        /// </summary>
        FindWiz.ViewModels.ItemsViewModel viewModel;

        protected SKCanvasView baseCanvasView;
        protected TouchPoint[] touchPoints;

        int canvas_width;

        static double screen_width;

        bool good_search_term_entered;

        /// <summary>
        /// Parsed copy of App.Terms_List_For_Preferences, trimmed and in stored order (newest
        /// first, since new terms are prepended); it is also the picker's ItemsSource, and the
        /// delete counts are taken from its Count.
        /// </summary>
        List<String> Terms_List = new List<string>();

        /// <summary>
        /// Set by refresh_Terms_List_with_all_terms from the number of parsed terms and read when
        /// save_the_search_term builds a new picker.
        /// </summary>
        String Term_picker_Title = "";

        /// <summary>
        /// Holds the result of the read-access probe in Start_The_Search; only whether that call
        /// throws matters here.
        /// </summary>
        String[] File_qty;

        /// <summary>
        /// Filled once, when the page object is created, so drives mounted later are not seen by
        /// get_root_drives.
        /// </summary>
        String[] drives = Directory.GetLogicalDrives();

        /// <summary>
        /// Reset to zero and then counted up by get_root_drives for each drive path under
        /// /storage/.
        /// </summary>
        int number_of_root_folders;

        /// <summary>
        /// Folder probed for read access; get_root_drives sets it to the last matching drive, so
        /// with no match it stays null.
        /// </summary>
        String query_folder;

        /// <summary>
        /// False while the constructor fills in the entry text, so Search_term_changed skips
        /// writing the term to Preferences during setup.
        /// </summary>
        bool init_done;


        /*BEGIN MAIN METHOD--------------------------------------------------*/
        public ItemsPage()
        {

            InitializeComponent();

            color_layout.BindingContext = this;

            // Both price labels are built from App.App_Price, so changing that value updates the
            // text here and in the premium alerts below.
            TB_3.Text = "Features of the " + "$" + App.App_Price + " USD Version!";

            Buy_Premium_Button.Text = "Click for the $" + App.App_Price + " USD Premium Version!";

            //start with search all unchecked
            Search_All_Drives.ImageSource = "Box_Unchecked32_White.png";
            // The all-drives box is always shown unchecked and its flag cleared on entry; this
            // state is not restored from Preferences.
            App.Search_All_Drives_Status = false;

            //Set background color
            SetValue(BackgroundColorProperty, App.User_Picked_Background);


            App.about_called_from_Items_Page = false;

            // A constructor cannot await, so raising the hidden button's Clicked event lets an
            // async handler attached to it run outside the constructor.
            Dummy_async_button.SendClicked(); //click "hidden" button to trigger underlying async logic


            init_done = false;

            App.ItemsPage_Is_Currently_Running = true;


            if (App.restart_app)
            {
                App.restart_app = false;
            }

                // The view model becomes the page's BindingContext, while color_layout keeps this
                // page as its own context.
                BindingContext = viewModel = new FindWiz.ViewModels.ItemsViewModel();

            //re-load this from storage of any
            restore_user_settings();

            //In case prefs dkesn't have it
            SetValue(BackgroundColorProperty, App.User_Picked_Background);

            // Runs after restore_user_settings has loaded the stored term string, so the list and
            // picker title reflect saved history; passing true to save_the_search_term builds the
            // picker without adding the current term.
            refresh_Terms_List_with_all_terms();

            save_the_search_term(true);


            // The default of true means a missing key counts as a first run; the flag is written
            // back as false straight away, so this block runs once per install.
            App.First_Run_Of_This_Program = Preferences.Get("First_Run_Of_This_Program", true);

            if (App.First_Run_Of_This_Program == true)//Set important boolean options on
            {
                App.First_Run_Of_This_Program = false;
                Preferences.Set("First_Run_Of_This_Program", App.First_Run_Of_This_Program);

                // These two options are turned on only on the first run; the values are saved
                // straight to Preferences so later runs restore them through
                // restore_user_settings.
                App.Cbox1_Status = true; //display file paths so user knows what NOT to save a PDF file to
                Preferences.Set("Cbox1_Status", App.Cbox1_Status);

                App.Cbox16_Status = true; //start out being careful; display a warning as each file is found...
                Preferences.Set("Cbox16_Status", App.Cbox16_Status);
            }


            Plabel.Text = App.Start_Search_Folder;

            Display_Folders_button.Text = "Select a Start Folder";
            Display_Folders_button.TextColor = Color.White;

            // Set to true here and by the toolbar handlers; only a search that reaches
            // HitsRunningTotals sets it back to false.
            App.dont_back_out_of_this_page = true; //user MUST pick start folder

            // Start_Folder_Selected comes from Preferences, so the folder label stays hidden until
            // a folder has been picked and saved at least once.
            if (App.Start_Folder_Selected == false)
            {
                Plabel.IsVisible = false;
            }

            // App.Search_Term was restored from Preferences above, so the last typed term
            // reappears; an empty value leaves only the placeholder.
            if (App.Search_Term != "")
            {
                Search_Term.Text = App.Search_Term;
            }


            Search_Term.Placeholder = "Search term(s) here";
            Search_Term.PlaceholderColor = Color.FromHex("ea418e");


            //to eliminate issue of event handler triggering whend data is loaded via assignment instead of manually
            init_done = true;


        } //end main constructor



        /*BEGIN VOID OnAppearing()------------------------------------------*/
        protected override void OnAppearing()
        {

            base.OnAppearing();


            // Loads items only when the collection is empty, so returning to this page does not
            // reload a list that is already filled.
            if (viewModel.Items.Count == 0)
                viewModel.LoadItemsCommand.Execute(null);



            // Refreshed on every appearance because the folder picker and other pages can change
            // App.Start_Search_Folder while this page is covered.
            Plabel.Text = App.Start_Search_Folder; //display the currently selected folder
            // Width here is the page's layout width, which can still be unset if the page has not
            // yet been measured.
            screen_width = Width;

            // Once a purchase is recorded, the banner and buy button are hidden each time the page
            // appears.
            if (App.Premium_Is_Purchased == true)
            {
                ADMOB_Banner.IsVisible = false;
                Buy_Premium_Button.IsVisible = false;
            }

        } //end on appearing
        /*END VOID OnAppearing()------------------------------------------*/



        private void Set_APP_for_Premium_Purchased() //Called when the user purchases the Premium Version
        {

            // Assumes support first and clears the flag only when the billing plugin reports
            // otherwise; in that case the method alerts and returns before touching the ads, which
            // check_for_premium has already hidden.
            App.In_App_Is_supported = true;

            if (!CrossInAppBilling.IsSupported)
            {
                App.In_App_Is_supported = false;
                DisplayAlert("In-App purchases not supported on this device.", " ", "ok", " ");
                return;
            }

            var billing = CrossInAppBilling.Current;

            // Stores a fixed marker string in App.P_set_sw_3 once the purchase is confirmed; other
            // code reads it.
            App.P_set_sw_3 = "sw_45454_wh3";

            // Disconnects the billing connection and then hides the ad banner and buy button for
            // the rest of the session.
            CrossInAppBilling.Current.DisconnectAsync();

            ADMOB_Banner.IsVisible = false;
            Buy_Premium_Button.IsVisible = false;

        } //end Set_APP_for_Premium_Purchased()





        /// <summary>
        /// Static so it can be called without a page instance; every setting falls back to its
        /// default when its key has never been saved, which leaves most checkboxes off.
        /// </summary>
        public static void restore_user_settings()
        {

            App.Cbox1_Status = Preferences.Get("Cbox1_Status", false);
            App.Cbox2_Status = Preferences.Get("Cbox2_Status", false);    //file type filters
            App.Cbox3_Status = Preferences.Get("Cbox3_Status", false);
            App.Cbox4_Status = Preferences.Get("Cbox4_Status", false);
            App.Cbox5_Status = Preferences.Get("Cbox5_Status", false);
            App.Cbox6_Status = Preferences.Get("Cbox6_Status", false);
            App.Cbox7_Status = Preferences.Get("Cbox7_Status", false);
            App.Cbox8_Status = Preferences.Get("Cbox8_Status", false);
            App.Cbox9_Status = Preferences.Get("Cbox9_Status", false);
            App.Cbox10_Status = Preferences.Get("Cbox10_Status", false);
            App.Cbox11_Status = Preferences.Get("Cbox11_Status", false);
            App.Cbox12_Status = Preferences.Get("Cbox12_Status", false);
            App.Cbox13_Status = Preferences.Get("Cbox13_Status", false);
            App.Cbox14_Status = Preferences.Get("Cbox14_Status", false);
            App.Cbox15_Status = Preferences.Get("Cbox15_Status", false);

            App.Cbox16_Status = Preferences.Get("Cbox16_Status", false);

            App.Cbox17_Status = Preferences.Get("Cbox17_Status", false);
            App.Cbox18_Status = Preferences.Get("Cbox18_Status", false);


            // The default numbers apply only when the keys are missing; once saved, the stored
            // values win.
            App.hit_context_lenght = Preferences.Get("hit_context_lenght", 100);
            App.Wildcard_lenght = Preferences.Get("Wildcard_lenght", 10);
            App.Max_Hits_In_A_File = Preferences.Get("Max_Hits_In_A_File", 100);

            App.Last_ADHOC_Search = Preferences.Get("Last_ADHOC_Search", "");


            // Default row height is derived with integer maths: with the default context length of
            // 100, 100 * 2 / 50 = 4, and 4 * 20 = 80.
            App.required_grid_row_height = Preferences.Get("required_grid_row_height", (App.hit_context_lenght * 2 / 50) * 20);


            // A single space is the "no folder chosen" marker; Start_The_Search compares against "
            // " to decide whether a start folder is set.
            App.Start_Search_Folder = Preferences.Get("Start_Search_Folder", " ");

            App.Start_Folder_Selected = Preferences.Get("Start_Folder_Selected", false);


            App.Search_Term = Preferences.Get("Search_Term", "");

            App.Terms_List_For_Preferences = Preferences.Get("Terms_List_For_Preferences", " ");

            App.Display_Folder_Being_Searched = Preferences.Get("Display_Folder_Being_Searched", false);

            App.Speak_When_Search_All_done = Preferences.Get("Speak_When_Search_All_done", false);

            App.Display_Large_File_Notice = Preferences.Get("Display_Large_File_Notice", false);

            App.App_Cannot_Run_Because_Read_Permission_Not_Granted = Preferences.Get("App_Cannot_Run_Because_Read_Permission_Not_Granted", false);


            // Read into a local first because " " marks "never saved"; only a real hex string
            // replaces the current App.User_Picked_Background.
            string User_Picked_Background = Preferences.Get("User_Picked_Background", " ");

            if (User_Picked_Background != " ")
            { //re-establish it if found

                App.User_Picked_Background = ColorConverters.FromHex(User_Picked_Background);
            }

        } //end restore_user_settings()





        private async void ToolbarItem_Option1_Clicked(object sender, EventArgs e)
        {
            // Before leaving for another page, the handlers set the back-button flag and most of
            // them clear ItemsPage_Is_Currently_Running, which marks this page as no longer in
            // front.
            App.dont_back_out_of_this_page = true;

            App.ItemsPage_Is_Currently_Running = false;

            await Navigation.PushAsync(new Documentation_for_the_App());

        } //end ToolbarItem_Option1_Clicked()





        private async void ToolbarItem_Option2_Clicked(object sender, EventArgs e)
        {
            App.dont_back_out_of_this_page = true;

            await Navigation.PushAsync(new Documentation_For_Plugins_Used());

        } //end ToolbarItem_Option2_Clicked()





        private async void ToolbarItem_Option3_Clicked(object sender, EventArgs e)
        {
            App.dont_back_out_of_this_page = true;
            App.ItemsPage_Is_Currently_Running = false;
            await Navigation.PushAsync(new Documentation_For_Extra_Features());

        } //end ToolbarItem_Option3_Clicked()






        /// <summary>
        /// Deletes search-term history in two stages: first it asks for the mode, then, for S or E
        /// only, for a count that goes to delete_N_entries_from_terms_History.
        /// </summary>
        private async void ToolbarItem_Option4_Clicked(object sender, EventArgs e)
        {

            bool prompt1 = true;

            bool prompt2 = false;

            String result1 = "";
            String result2 = "";

            while (prompt1)
            {


                // The prompt accepts at most one character; Cancel returns null and ends the
                // handler with nothing changed.
                result1 = await DisplayPromptAsync("Search Term Deletion Options:",
                        "Enter A, S or E to delete All entries (A), Delete Entries from the start (S) or Delete Entries from the End (E):",
                        "OK",
                 "Cancel", null, 1, Keyboard.Text, "");

                if (result1 == null)
                {
                    return;
                }

                // Matching is exact and case-sensitive, so a lowercase "a" counts as invalid;
                // pressing OK on the error repeats the loop and Cancel leaves the handler.
                if (result1 != "A" && result1 != "S" && result1 != "E")
                {
                    if (await DisplayAlert("Error: ",
                             "You must enter A, S or E", "OK", "Cancel")
                            == false)
                    {
                        return;
                    }
                }
                else if (result1 == "A")
                {
                    // "All" empties the stored string, reparses it to an empty list, saves it and
                    // rebuilds the picker, which then shows "No Previous Searches".
                    App.Terms_List_For_Preferences = "";

                    Terms_List.Clear();
                    refresh_Terms_List_with_all_terms();

                    Preferences.Set("Terms_List_For_Preferences", App.Terms_List_For_Preferences);

                    save_the_search_term(true);

                    //nothing to delete from Terms_List;
                    return;
                }
                else
                { //Delete Entries from the start (S) or Delete Entries from the End (E)
                    prompt1 = false; prompt2 = true;
                }

            }


            while (prompt2)
            {
                // Numeric keyboard, at most three characters; Cancel again returns without
                // changes.
                result2 = await DisplayPromptAsync("Search Term Deletion Options:",
                       "Enter the number of entries to delete",
                       "OK",
                "Cancel", null, 3, Keyboard.Numeric, "");

                if (result2 == null)
                {
                    return;
                }

                int d;

                // Text that does not parse becomes -1, which delete_N_entries_from_terms_History
                // treats as a count that deletes nothing.
                if (!Int32.TryParse(result2, out d))
                {
                    d = -1;
                }

                delete_N_entries_from_terms_History(result1, d);


                prompt2 = false;
            }

        } //end ToolbarItem_Option4_Clicked()





        private async void ToolbarItem_Option5_Clicked(object sender, EventArgs e)
        {
            // Non-premium users only get an alert; the picker opens only after the purchase check
            // passes.
            if (App.check_for_premium_version() == false)
            {
                DisplayAlert("PREMIUM FEATURE ONLY:",
                    "This feature plus the other features listed on the main screen Menu are available for the nominal registration fee of $"
                    + App.App_Price + " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");

                return;
            }

            var picked_color = await ColorPickerDialog.Show(color_layout, "Pick Your Background Color:", App.User_Picked_Background);

            // The dialog result is compared against opaque white with zero hue and full luminosity
            // and treated as Cancel, so a picked pure white is likewise not applied.
            if ((picked_color.R == 1)
                 && (picked_color.G == 1)
                 && (picked_color.B == 1)
                 && (picked_color.A == 1)
                 && (picked_color.Hue == 0)
                 && (picked_color.Saturation == 0)
                 && (picked_color.Luminosity == 1))
            {//user clicked "cancel"
                return;
            }

            App.User_Picked_Background = picked_color;

            // The colour is stored as a hex string because restore_user_settings rebuilds it with
            // ColorConverters.FromHex.
            String hex_Channel = App.User_Picked_Background.ToHex();

            Preferences.Set("User_Picked_Background", hex_Channel);

            SetValue(BackgroundColorProperty, App.User_Picked_Background);

        } //en ToolbarItem_Option5_Clicked()




        private async void ToolbarItem_Option6_Clicked(object sender, EventArgs e)
        {


            // Resets to a fixed default hex colour, saves it and applies it at once; unlike the
            // picker, this option has no premium check.
            App.User_Picked_Background = ColorConverters.FromHex("#5f9ea0");

            String hex_Channel = App.User_Picked_Background.ToHex();

            Preferences.Set("User_Picked_Background", hex_Channel);

            SetValue(BackgroundColorProperty, App.User_Picked_Background);

        } //en ToolbarItem_Option6_Clicked()





        private void delete_N_entries_from_terms_History(String SorE, int quantity)
        {

            int TL = App.Terms_List_For_Preferences.Length;

            char[] chars = App.Terms_List_For_Preferences.ToCharArray();

            String term_read = "";

            String new_term_master_list = "";

            int number_terms_found = 0;

            int current_term_number = 0;

            // Terms_List must already match the stored string, which holds because every change to
            // the string is followed by refresh_Terms_List_with_all_terms.
            number_terms_found = Terms_List.Count;


            int terms_to_delete = 0;

            int terms_to_keep = 0;

            // A count at or above the number of terms clears everything in either mode; for S that
            // is all terms numbered 1..count, for E no terms are kept.
            if (quantity >= number_terms_found)
            {
                terms_to_delete = number_terms_found;

                terms_to_keep = 0;
            }
            else if (SorE == "S")
            {//method (1)
                terms_to_delete = quantity;
                terms_to_keep = 0;
            }
            else
            { //method (2)
                terms_to_delete = quantity;
                terms_to_keep = number_terms_found - quantity;
            }


            if (SorE == "S")
            {//delete from the start

                // Characters are built up into term_read until a separator closes the term; text
                // after the last separator never reaches a separator, so it is dropped from the
                // new string.
                for (int i = 0; i < TL; i++)
                {

                    if (Convert.ToInt32(chars[i]) != 5)
                    {
                        term_read = term_read + App.Terms_List_For_Preferences.Substring(i, 1);

                    }
                    else
                    {//found the "\u0005 char - deliminator

                        current_term_number = current_term_number + 1;

                        //Create a "stripped down" VERSION of the Terms_List_For_Preferences string variable
                        if (current_term_number > terms_to_delete)
                        {
                            new_term_master_list = new_term_master_list + term_read + "\u0005";
                        }

                        term_read = ""; //clear the buffer

                    }

                } //end for loop
            } //end delete from the start

            else
            { //delete from the end

                for (int i = 0; i < TL; i++)
                {


                    if (Convert.ToInt32(chars[i]) != 5)
                    {
                        term_read = term_read + App.Terms_List_For_Preferences.Substring(i, 1);
                    }
                    else
                    {//found the "\u0005 char - to to write allowing for terms_to_keep entries at the end

                        current_term_number = current_term_number + 1;

                        // With quantity -1, terms_to_keep becomes the term count plus one, so E
                        // also keeps every term.
                        if (current_term_number < terms_to_keep + 1)
                        {
                            new_term_master_list = new_term_master_list + term_read + "\u0005";
                        }

                        term_read = ""; //clear the buffer
                    }
                } //end FOR loop  

            } //end delete from the end


            // The list is reparsed, saved and the picker rebuilt, in that order, so the picker is
            // built from the reduced Terms_List.
            App.Terms_List_For_Preferences = new_term_master_list;

            refresh_Terms_List_with_all_terms();

            Preferences.Set("Terms_List_For_Preferences", App.Terms_List_For_Preferences);

            save_the_search_term(true);

        } //end delete_N_entries_from_terms_History(String SorE, int quantity)




        public async void SelectMoreSearchOption(object o, EventArgs e)
        {
            App.ItemsPage_Is_Currently_Running = false;

            await Navigation.PushModalAsync(new NavigationPage(new SearchOptions()));

        } //end SelectMoreSearchOption()





        /// <summary>
        /// Scans the logical drive list for entries starting with "/storage/", adds each one to the
        /// shared App.Folder_Picker_Array and counts them. Each call adds them again, without
        /// clearing the array first.
        /// </summary>
        private void get_root_drives()
        {
            number_of_root_folders = 0;

            foreach (String dr in drives)
            {

                if (dr.Length > 8)
                {

                    // Length > 8 guarantees at least nine characters, so the nine-character
                    // Substring cannot throw.
                    if (dr.Substring(0, 9) == "/storage/")
                    { //it's a root drive!

                        Pick_Folders s = new Pick_Folders();

                        s.Fname = dr;

                        // "/storage/emulated" itself is swapped for "/storage/emulated/0"; any
                        // other match is probed as listed. With several matches, query_folder ends
                        // up as the last one.
                        if (s.Fname == "/storage/emulated")
                        {
                            query_folder = "/storage/emulated/0";
                        }
                        else
                        {
                            query_folder = s.Fname;
                        }


                        App.Folder_Picker_Array.Add(s);

                        number_of_root_folders = number_of_root_folders + 1;
                    }
                } //end if dr.Length > 8

            } //end foreach

        } //end get_root_drives()





        public async void Display_About_screen(object o, EventArgs e)
        {
            App.about_called_from_Items_Page = true;

            await Navigation.PushModalAsync(new NavigationPage(new AboutPage()));

        } //end Display_About_screen()







        /// <summary>
        /// Runs in this order: read-access probe, empty-term check, start-folder flag, file-type
        /// list, trim and validation, history save, and only then the results page; each failed
        /// check alerts and stops before the pages that follow.
        /// </summary>
        public async void Start_The_Search(object o, EventArgs e)
        { //refuses to run without a start folder

            get_root_drives();


            //see if we have read permission to query_folder

            try
            {
                // Listing files in query_folder is the read-permission test; it also throws when
                // no /storage/ drive was found and query_folder is still null, which leads to the
                // same alert.
                File_qty = Directory.GetFiles(query_folder);
            }
            catch (Exception f)
            {
                string eid = f.ToString();

                App.App_Cannot_Run_Because_Read_Permission_Not_Granted = Preferences.Get("App_Cannot_Run_Because_Read_Permission_Not_Granted", false);

                await DisplayAlert("Sorry, this App CANNOT Search without READ permission:",
                "You must give FindWiz Read permission to external storage, because that's where all your files are stored, and they must be read to be searched. This App will cancel.", "ok", " ");

                // After the alert is dismissed the whole process is ended, so no code after this
                // catch runs on a failed probe.
                System.Diagnostics.Process.GetCurrentProcess().Kill();

            }


            // Only a null entry is caught here; empty or whitespace text passes on to the
            // validator after trimming.
            if (Search_Term.Text == null)
            {
                await DisplayAlert("Search term error:", "You must enter a search term", "ok", " ");
                return;
            }

            // The folder flag is derived again from the " " marker each time a search starts, and
            // saved, so it follows the stored folder string.
            if (App.Start_Search_Folder != " ")
            {
                App.Start_Folder_Selected = true;
                Preferences.Set("Start_Folder_Selected", App.Start_Folder_Selected);
            }
            else
            {
                App.Start_Folder_Selected = false;
                Preferences.Set("Start_Folder_Selected", App.Start_Folder_Selected);
            }

            //set up the file types to search for; no point in using file type objects...

            App.Selected_File_Types.Clear();


            // Extensions are added in a fixed order from the checkbox flags; this list is the only
            // file-type filter passed on to the results page.
            if (App.Cbox3_Status == true)
            {
                App.Selected_File_Types.Add("doc");
            }

            if (App.Cbox5_Status == true)
            {
                App.Selected_File_Types.Add("docx");
            }

            if (App.Cbox10_Status == true)
            {
                App.Selected_File_Types.Add("epub");
            }

            // Cbox15 covers two extensions, so both "htm" and "html" are added when it is set.
            if (App.Cbox15_Status == true)
            {
                App.Selected_File_Types.Add("htm");
            }

            if (App.Cbox15_Status == true)
            {
                App.Selected_File_Types.Add("html");
            }

            if (App.Cbox12_Status == true)
            {
                App.Selected_File_Types.Add("ods");
            }

            if (App.Cbox11_Status == true)
            {
                App.Selected_File_Types.Add("odt");
            }

            if (App.Cbox9_Status == true)
            {
                App.Selected_File_Types.Add("pdf");
            }

            if (App.Cbox14_Status == true)
            {
                App.Selected_File_Types.Add("ppt");
            }

            if (App.Cbox13_Status == true)
            {
                App.Selected_File_Types.Add("pptx");
            }

            if (App.Cbox8_Status == true)
            {
                App.Selected_File_Types.Add("rtf");
            }

            if (App.Cbox2_Status == true)
            {
                App.Selected_File_Types.Add("txt");
            }

            if (App.Cbox6_Status == true)
            {
                App.Selected_File_Types.Add("xls");
            }

            if (App.Cbox7_Status == true)
            {
                App.Selected_File_Types.Add("xlsx");
            }


            // Trimmed before saving so that the history's duplicate check, which compares against
            // trimmed entries, sees the same text.
            Search_Term.Text = Search_Term.Text.Trim();
            App.Search_Term = Search_Term.Text;


            Search_Term.Placeholder = "Search term(s) here";
            Search_Term.PlaceholderColor = Color.FromHex("ea418e");

            // An empty string from the validator means the term is valid; any other string is the
            // message shown to the user.
            String err_result = new parse_and_validate_search_term().validate(App.Search_Term);
            if (err_result != "")
            {

                // This one message gets a highlighted popup instead of a plain alert, and relies
                // on App.double_quote_index pointing inside the term.
                if (err_result == "You cannot type more than one contiguous double quote in a Search Term:")
                {
                    //Here, if the length of the double quote on the end of it
                    //is more than 1, are going to highlight with red

                    int quote_index = App.double_quote_index;

               
                   var formattedString0 = new FormattedString();
                    formattedString0.Spans.Add(new Span { Text = "You cannot type more than one contiguous double quote in a Search Term:\n\n", BackgroundColor = Color.Red, ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic });
                    // The term is split around the marked index into before, the character itself
                    // in red, and after; for ab""c with index 3 that gives ab", then ", then c
                    // (length 5 - 3 - 1 = 1).
                    formattedString0.Spans.Add(new Span { Text = App.Search_Term.Substring(0, quote_index),                   BackgroundColor = Color.White, ForegroundColor = Color.Black, FontSize = 20, FontAttributes = FontAttributes.Italic });
                    formattedString0.Spans.Add(new Span { Text = App.Search_Term.Substring(quote_index, 1),                   BackgroundColor = Color.Red,   ForegroundColor = Color.White, FontSize = 20, FontAttributes = FontAttributes.Italic });
                    formattedString0.Spans.Add(new Span { Text = App.Search_Term.Substring(quote_index + 1, App.Search_Term.Length - quote_index - 1), BackgroundColor = Color.White, ForegroundColor = Color.Black, FontSize = 20, FontAttributes = FontAttributes.Italic });

                    FormHelpers.FormattedPoppup(Navigation, formattedString0);

                    good_search_term_entered = false;

                    return;
                }

                good_search_term_entered = false;

                await DisplayAlert(App.err_message_title, err_result,
                    "ok", " ");
                return;
            }

            good_search_term_entered = true;

            //We have a valid search term

            //OPERATORS TO BE AVAILABLE TO PLUGINS
            Boolean t1_is_neg = App.t1_is_neg;
            Boolean t2_is_neg = App.t2_is_neg;

            Boolean t1_is_a_phrase = App.t1_is_a_phrase;
            Boolean t2_is_a_phrase = App.t2_is_a_phrase;

            Boolean or_relationship = App.or_relationship;

            //save the search in storage
            Preferences.Set("Search_Term", App.Search_Term);

            // Passing false adds the trimmed term to the front of the history unless it is already
            // there, then rebuilds the picker.
            save_the_search_term(false);


            // Folder and file-type checks come after the term is saved, so a valid term enters the
            // history even when the search is blocked here.
            if (App.Start_Folder_Selected == false)
            {
                await DisplayAlert("You must select a start Folder", " ", "ok", " ");
            }
            else if (App.Selected_File_Types.Count == 0)
            {
                await DisplayAlert("You must select at least one file type to search.",
                    "(click \"SELECT FILE TYPES...\", above.)", "ok", " ");
            }
            else
            {
                App.Hits_Tracker_Global = " "; //Accumulates hit data # WTS etc for all files, 
                                               //and is returned to grid in method "Populate_Results_Form()" on HitsRunningTotals.xaml.cs
                App.Hits_Tracker_Global = " "; //Accumulates total hits across all files

                App.ItemsPage_Is_Currently_Running = false;
                // The flags are set before the push so the results page sees them; the back flag
                // is cleared only after PushModalAsync returns.
                await Navigation.PushModalAsync(new NavigationPage(new HitsRunningTotals()));
                App.dont_back_out_of_this_page = false;

                App.sub_folder_expand_time = false;
            } //end else

        } //end Start_The_Search()




        public void Search_All_Drives_Checked(object o, EventArgs e)
        {
            if (App.check_for_premium_version() == false)
            {
                DisplayAlert("PREMIUM FEATURE ONLY:",
                    "This feature plus the other features listed on the main screen Menu are available for the nominal registration fee of $"
                    + App.App_Price + " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");

                return;
            }

            if (App.Search_All_Drives_Status == true)
            {
                Search_All_Drives.ImageSource = "Box_Unchecked32_White.png";
                App.Search_All_Drives_Status = false;
            }
            else
            {
                Search_All_Drives.ImageSource = "Check_Ok_icon.png";
                App.Search_All_Drives_Status = true;
            }

        } //end Search_All_Drives_Checked()




        /// <summary>
        /// Waits half a second, then ends the app if the stored permission flag is set; otherwise
        /// it hides the ads and buy button until the purchase status is known, and shows them again
        /// only for non-premium users.
        /// </summary>
        public async void check_for_premium(object o, EventArgs e)
        {
            await Task.Delay(500);

            if (App.App_Cannot_Run_Because_Read_Permission_Not_Granted == true)
            {
                await DisplayAlert("Error: ", "The program will cancel because you did not grant read permission. [Files must be read to be searched]", " ", "OK");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }


            ADMOB_Banner.IsVisible = false;
            Buy_Premium_Button.IsVisible = false;

            // WasItemPurchased is awaited first so that App.Premium_Is_Purchased is up to date
            // before the branch below reads it.
            await App.WasItemPurchased();

            if (App.Premium_Is_Purchased == true)
            {
                Set_APP_for_Premium_Purchased();
            }
            else
            {
                ADMOB_Banner.IsVisible = true;
                Buy_Premium_Button.IsVisible = true;
            }

        } //end check_for_premium()






        /// <summary>
        /// Rebuilds the history picker each time instead of updating the old one; Terms_List is a
        /// plain List, so the picker gets a fresh instance built from the current list and title.
        /// </summary>
        private void save_the_search_term(Boolean dont_add_term)
        {


            // With false the current term is prepended first; append_search_term_to_start also
            // reparses the list, so the title and items below are current.
            if (dont_add_term == false)
            {
                append_search_term_to_start();
            }



            // Create a new picker
            Picker picker = new Picker
            {
                Title = Term_picker_Title
            };

            picker.TitleColor = Color.Black;

            picker.BackgroundColor = Color.White;

            // Terms_List is assigned by reference, and the picker is rebuilt after every change
            // made to it.
            picker.ItemsSource = Terms_List;


            // Set a horizontal and vertical options
            picker.HorizontalOptions = LayoutOptions.Center;

            picker.FontSize = 15;
            picker.TitleColor = Color.Black;

            // Set event handler for SelectedIndexChanged event.
            picker.SelectedIndexChanged += OnPickerSelectedIndexChanged;

            //clear out the picker stack and add it to the stack
            picker_stack.Children.Clear();
            // Clearing first leaves exactly one picker in picker_stack, so the old one's handler
            // no longer receives selections.
            picker_stack.Children.Add(picker);

        } //end save_the_search_term(Boolean dont_add_term)






        private void append_search_term_to_start()
        {


            for (int i = 0; i < Terms_List.Count; i++)
            {
                if (Terms_List[i] == App.Search_Term)
                {
                    return; //dont include it; it's already in the list
                }
            }


            // Prepending keeps the newest term first, which is why E deletions remove the oldest
            // terms and S the newest.
            App.Terms_List_For_Preferences = App.Search_Term + Convert.ToChar(0005).ToString() + App.Terms_List_For_Preferences;


            Preferences.Set("Terms_List_For_Preferences", App.Terms_List_For_Preferences);

            refresh_Terms_List_with_all_terms();

        }






        private void refresh_Terms_List_with_all_terms()
        {


            Terms_List.Clear(); //refresh to include new term

            int TL = App.Terms_List_For_Preferences.Length;
            String term_read = "";

            char[] chars = App.Terms_List_For_Preferences.ToCharArray();
            for (int i = 0; i < TL; i++)
            {
                if (Convert.ToInt32(chars[i]) != 5)
                {
                    term_read = term_read + App.Terms_List_For_Preferences.Substring(i, 1);
                }
                else
                {//found the "\u0005 char - deliminator
                    Terms_List.Add(term_read.Trim());
                    term_read = ""; //clear the buffer
                }
            } //end for loop

            int TermCount = Terms_List.Count;

            // The title shows the count, e.g. three parsed terms give "Select one of 3 Previous
            // Searches".
            if (TermCount > 0)
            {
                Term_picker_Title = "Select one of " + TermCount.ToString() + " Previous Searches";
            }
            else
            {
                Term_picker_Title = "No Previous Searches";
            }

        } //end refresh_Terms_List_with_all_terms()







        /// <summary>
        /// Copies the picked history term into the entry and App.Search_Term; it does not save it
        /// to Preferences here, but the entry's change handler can save it.
        /// </summary>
        void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {

            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // -1 means no selection, which also happens when the reset below fires the event a
            // second time.
            if (selectedIndex != -1)
            {


                App.Search_Term = (string)picker.ItemsSource[selectedIndex];
                Search_Term.Text = App.Search_Term.Trim();
                Search_Term.Placeholder = "Search term(s) here";
                Search_Term.PlaceholderColor = Color.FromHex("ea418e");

                Search_Term.HorizontalOptions = LayoutOptions.Start;

                //prevent infinite loop
                picker.SelectedItem = picker.Title;

            }
        } //end OnPickerSelectedIndexChanged()





        /// <summary>
        /// Builds a string of x_chars spaces; zero or a negative count returns an empty string.
        /// </summary>
        String String_of_X(int x_chars)
        {
            String a = "";
            for (int i = 0; i < x_chars; i++)
            {
                a = a + " ";
            }

            return a;
        } //end String_of_X(int x_chars)





        /// <summary>
        /// Shows a wait popup, opens the folder picker modally and awaits its Closed task; a result
        /// of false means cancel and leaves the saved folder untouched.
        /// </summary>
        public async void Display_Folders(object o, EventArgs e)
        { //this allows display of the big wait message

            App.wait_message_currently_displayed = true;
            await PopupNavigation.Instance.PushAsync(new Popup_For_A_Short_Wait(),true); //allow animation to ntrue

            App.ItemsPage_Is_Currently_Running = false;

            Folder_Picker folder_picker = new Folder_Picker();
            await Navigation.PushModalAsync(new NavigationPage(folder_picker));
            if (!await folder_picker.Closed.Task) { return; } //wait for the picker to close; cancelled, the start folder stays as it was

            // Only a confirmed pick sets and saves the folder flag and the folder path, which the
            // picker itself left in App.Start_Search_Folder.
            App.Start_Folder_Selected = true;

            Preferences.Set("Start_Folder_Selected", App.Start_Folder_Selected);

            Plabel.Text = App.Start_Search_Folder; //redisplay the newly selected start folder
            Preferences.Set("Start_Search_Folder", App.Start_Search_Folder);
            Plabel.IsVisible = true;

        } //end Display_Folders()





        public async void Display_Search_Guide(object o, EventArgs e)
        {
            App.dont_back_out_of_this_page = true;

            App.ItemsPage_Is_Currently_Running = false; //YOU can now hit the back button on the screen
            Navigation.PushAsync(new Documentation_for_Search_Term());

            App.dont_back_out_of_this_page = true;
        } //end Display_Search_Guide()





        public async void Display_Drive_Info(object o, EventArgs e)
        {
            App.dont_back_out_of_this_page = true;

            App.ItemsPage_Is_Currently_Running = false; //YOU can now hit the back button on the screen

            await Navigation.PushModalAsync(new NavigationPage(new Info_On_Current_Drive_Locations()));

            App.dont_back_out_of_this_page = true;

        } //end Display_Drive_Info()





        /// <summary>
        /// Clearing writes the empty term to Preferences straight away, so the constructor will not
        /// refill the entry on the next launch.
        /// </summary>
        public async void Clear_Search_Term(object o, EventArgs e)
        {
            Search_Term.Text = "";
            App.Search_Term = Search_Term.Text;

            //save the search in storage
            Preferences.Set("Search_Term", App.Search_Term);

            Search_Term.Placeholder = "Search term(s) here";
            Search_Term.PlaceholderColor = Color.FromHex("ea418e");

        } //end Clear_Search_Term() 





        /// <summary>
        /// Runs on every text change of the search entry; it removes one trailing space when the
        /// text ends in two, so "ab  " becomes "ab ".
        /// </summary>
        public async void Search_term_changed(Object o, EventArgs e)
        {
            string sch = Search_Term.Text;

            //remove double spaces

            if (sch.Length > 1)
            {
                // Only the last two characters are checked; if setting Text raises the event
                // again, the shortened text no longer ends in two spaces and stays as it is.
                if ((sch.Substring(sch.Length - 1, 1) == " ") && (sch.Substring(sch.Length - 2, 1) == " "))
                {
                    sch = sch.Substring(0, sch.Length - 1);
                }
            }

            Search_Term.Text = sch;
            App.Search_Term = Search_Term.Text;

            // During construction init_done is false, so loading the stored term into the entry
            // does not write it back.
            if (init_done == true)
            {
                Preferences.Set("Search_Term", App.Search_Term);
            }

            Search_Term.Placeholder = "Search term(s) here";
            Search_Term.PlaceholderColor = Color.FromHex("ea418e");
        } //end Search_term_changed()




        /// <summary>
        /// Returns the parent part of a path including the trailing slash, e.g.
        /// "/storage/emulated/0/a.pdf" gives "/storage/emulated/0/".
        /// </summary>
        private String stripped_path(String description)
        {
            //finds index of the last "/" occurrence

            int last_slash = description.LastIndexOf("/");
            String new_path_parent;


            // A slash at index 0 or no slash at all returns the input unchanged.
            if (last_slash > 0)
            {
                new_path_parent = description.Substring(0, last_slash + 1);
            }
            else
            {
                new_path_parent = description;
            }

            return new_path_parent;
        } //end stripped_path(String description)





        /// <summary>
        /// Returning true always consumes the hardware back button, so this page cannot be left
        /// that way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            //must leave this enabled at all times to manage back button behavior
            return true;
        } //end overridden backbutton method

    } //end main class
} //end namespace FindWiz
