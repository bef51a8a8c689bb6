/*
 * Runs a folder search one small step at a time. Start_the_Search repeatedly calls
 * Loop_Through_Folders after a short await, and each call lets Expand_one_Level either queue one
 * subfolder in App.Folders_Array, which is walked breadth-first, or test one file. A file with a
 * selected extension is turned into plain text in the shared text_global field by unformat and its
 * per-format helpers. Search_A_File then finds the first hit and its context, and Count_The_Hits
 * counts the hits. Each file with a hit becomes a tappable grid row and a line in a CSV kept in
 * the app cache; the user can copy that CSV out, and tapping a row opens the file in Scan_A_File.
 * The traversal position lives in fields (loop_number, read_sequence, re_entry_mode,
 * next_folder_to_explode, cycle1, cycle1a), so they must be reset together before each search or
 * drive.
 */
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FindWiz
{
    public partial class HitsRunningTotals : ContentPage
    {
        string dum = "";

        /// <summary>
        /// Shared scratch folder: archives are extracted into it and the running hits CSV is kept
        /// in it, so clearing it during a search must spare that CSV.
        /// </summary>
        static string cacheDir = Xamarin.Essentials.FileSystem.CacheDirectory;

        /// <summary>
        /// Built once from App.Start_Search_Folder as it stands when the page is constructed; later
        /// changes to the start folder do not change it.
        /// </summary>
        string Trace_file_name = (App.Start_Search_Folder) + "/FindWiz_Release_Trace.txt";

        /// <summary>
        /// Set by Search_A_File when only the file name matched. Add_a_row then shows the name
        /// split into the three fname fields below instead of the file description, and marks the
        /// row id with Y.
        /// </summary>
        bool hit_just_found_in_file_name = false;
        string fname_context_before = "";
        string fname_hit_string = "";
        string fname_context_after = "";

        /// <summary>
        /// Export path chosen by ToolbarItem_Option5_Clicked and read by output_Hits_to_CSV_file,
        /// so the toolbar handler has to run first.
        /// </summary>
        private string destination_CSV_global = "";

        private bool ok_to_delete_CSV = true;

        /// <summary>
        /// Index of the next Hits_grid row to fill; Add_a_row returns the incremented value and the
        /// caller stores it back here.
        /// </summary>
        private int Row_count = 0;

        /// <summary>
        /// Running counters shown in the tracker text. files_located and records_searched are only
        /// incremented while large_file_cycle_number is 0, so a large file that takes two steps is
        /// counted once.
        /// </summary>
        private int files_located = 0;

        private int records_searched = 0;

        private int Hits_Found = 0;

        /// <summary>
        /// Hit snippet for the current file, cut from the verbatim text by Search_A_File and drawn
        /// by Add_a_row between context_before and context_after.
        /// </summary>
        private string Search_Hit_string = "";

        private string context_before;

        private string context_after;

        /// <summary>
        /// Becomes true as soon as any queued subfolder has files or subfolders of its own;
        /// Loop_Through_Folders reads it together with App.Cbox1_Status.
        /// </summary>
        private bool unexploded_children = false;

        /// <summary>
        /// Phase of the folder being expanded: 0 queues subfolders, 1 tests files, and 2 means the
        /// folder is done or the search was cut short.
        /// </summary>
        private int loop_number = 0;

        /// <summary>
        /// Number of entries in the current phase already handled. Each step skips that many
        /// entries, handles the next one and increments this count.
        /// </summary>
        private int read_sequence = 0;

        /// <summary>
        /// cycle1 stays false until the start folder has been put into App.Folders_Array. cycle1a
        /// stays false until the listing of the folder being expanded has been read into the fields
        /// below.
        /// </summary>
        bool cycle1 = false;

        bool cycle1a = false;

        /// <summary>
        /// Controls the inner loop of Start_the_Search. It goes false when the queue is used up,
        /// the free hit limit is reached, or a non-recursive search finishes its first folder.
        /// </summary>
        bool keep_searching = false;

        /// <summary>
        /// Guards the first-child bookkeeping. Once a subfolder entry has been queued for the
        /// current folder, Folder1stKid is not set again from a file.
        /// </summary>
        bool kid_position = false;

        /// <summary>
        /// Listing of the folder being expanded, together with the two counts below. It is kept
        /// across steps so each step resumes at read_sequence without listing the folder again.
        /// </summary>
        string[] subdirectoryEntries;

        string[] FileEntries;

        string unzipped_file;

        /// <summary>
        /// Number of entries added so far in the current phase. It is compared with the listing
        /// counts to decide when an entry's FolderNextSibling is -1.
        /// </summary>
        int dir_count;

        int subdirectoryEntries_Count;

        int FileEntries_Count;

        /// <summary>
        /// While re_entry_mode is true, the next step resumes the folder at re_entry_parent instead
        /// of taking the folder at next_folder_to_explode.
        /// </summary>
        int re_entry_parent;

        bool re_entry_mode = false;

        /// <summary>
        /// Head of the breadth-first queue: the index in App.Folders_Array of the next folder to
        /// expand. The search ends when it reaches the array's count.
        /// </summary>
        int next_folder_to_explode;

        private bool invalid_hit = false;

        /// <summary>
        /// 0 in normal work. It becomes 1 after Search_A_File has put off reading a file over 100
        /// KB to show the large-file notice. Expand_one_Level then re-reads that same file on the
        /// next step, and Start_the_Search waits half a second first.
        /// </summary>
        private int large_file_cycle_number = 0;

        /// <summary>
        /// Toggled by Set_Pause_Flag; Start_the_Search checks it between steps.
        /// </summary>
        bool Pause_Flag = false;

        /// <summary>
        /// Plain text of the file being handled. unformat and its helpers write it; Search_A_File,
        /// Count_The_Hits and Save_text_for_file_path read it.
        /// </summary>
        string text_global = "";

        string cache_copy = cacheDir + "/epubFile.epub";

        string cache_DOCX_copy = cacheDir + "/DOCXFile.docx";

        object request;

        string Epub_being_searched = "";

        string ODT_being_searched = "";

        public Encoding FallbackEncoding { get; private set; }

        string fileName_global = "";

        bool extract_done = false;

        /// <summary>
        /// True only once Start_the_Search has gone through every drive. Together with Pause_Flag
        /// it decides whether CSV export and tapping a hit are allowed.
        /// </summary>
        bool search_is_finished = false;

        /// <summary>
        /// While true, clear_cache_directory keeps csv_file_name, so extracting archives during a
        /// search does not erase the hits collected so far.
        /// </summary>
        bool dont_delete_the_cache_CSV_file = false;

        /// <summary>
        /// Running hits CSV in the cache. Start_the_Search writes its header and Add_a_row appends
        /// one line per hit file.
        /// </summary>
        string csv_file_name = cacheDir + "/FindWiz_Hits.csv";


        /// <summary>
        /// unformat clears it for each file and dump_to_bad_files sets it. Search_A_File reports no
        /// hit for a file whose conversion failed.
        /// </summary>
        bool conversion_was_unsuccessful = false;

        /// <summary>
        /// more_than_x_hits_allowed is false for a user without premium while App.Limit_TO_x_HITS
        /// is on, which caps the search at five hits. display_over_limit_message asks
        /// Start_the_Search to show the limit alert once.
        /// </summary>
        bool more_than_x_hits_allowed;
        bool display_over_limit_message;

        public enum SpreadsheetDocumentType
        {
            Document,
            MacroEnabledDocument
        }

        public enum FileFormatVersions
        {
            Office2007,
            Office2010,
            Office2013,
        };



        /// <summary>
        /// Sets up the page from the saved settings and then starts the search itself, with no tap
        /// needed.
        /// </summary>
        public HitsRunningTotals()
        {
            InitializeComponent();

            more_than_x_hits_allowed = true;

            // Only a user without the premium version, with the limit flag on, gets the hit cap.
            if(!App.check_for_premium_version() && App.Limit_TO_x_HITS)
            {
                more_than_x_hits_allowed = false;
            }



            App.Current_Drive_Locations = "Updated Drives from Search Screen Drive /storage/Internal/blahBlah";

            App.Update_Drive_Locations();


           this.SetValue(BackgroundColorProperty, App.User_Picked_Background);


            New_Search_button.Text = "New Search\n(Exit)";

            App.search_called_from_scan_a_file = false;

            Pause_Flag = false;
            App.dont_back_out_of_this_page = true;
            App.backspace_count = 1;
            Start_Search_button.IsEnabled = true;
            Start_Search_button.IsVisible = true;

            // Integer arithmetic, so the height moves in steps. A context length of 100 gives 200
            // / 50 = 4, times 20 = 80; a length of 120 gives 240 / 50 = 4 too, so also 80.
            App.required_grid_row_height = App.hit_context_lenght * 2 / 50 * 20;


            loop_number = 0;

            re_entry_mode = false;

            Hit_Heading.IsVisible = false;

            // The heading stays hidden until Expand_one_Level sees the first hit.
            FormattedString fomatted_hit_heading_string = new FormattedString();

            fomatted_hit_heading_string.Spans.Add(new Span
            {
                Text = "The HitsList is shown below...",
                BackgroundColor = Color.FromHex("ea418e"),
                ForegroundColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Italic
            });
            fomatted_hit_heading_string.Spans.Add(new Span
            {
                Text = "\n(Click a hit for more Info)",
                BackgroundColor = Color.FromHex("2196f3"),
                ForegroundColor = Color.White,
                FontSize = 14,
                FontAttributes = FontAttributes.Italic
            });

            Hit_Heading.FormattedText = fomatted_hit_heading_string;


            // Each toolbar caption names the action a tap will take, so it states the opposite of
            // the current setting.
            if (App.Display_Folder_Being_Searched)
            {
                TB_1.Text = "Hide Current Folder Display";
            }
            else
            {
                TB_1.Text = "Show Current Folder Display";
            }

            if (App.Speak_When_Search_All_done)
            {
                TB_3.Text = "Turn OFF speaking \"Search is finished\"";
            }
            else
            {
                TB_3.Text = "Turn ON speaking \"Search is finished\"";
            }



            if (App.Display_Large_File_Notice)
            {
                TB_4.Text = "Do Not Display \"Large File Notice\"";
            }
            else
            {
                TB_4.Text = "Display \"Large File Notice\"";
            }

            // Starts from an empty grid so Add_a_row builds rows from index 0.
            Hits_grid.RowDefinitions.Clear();
            Row_count = 0;


            // Raises the start button's Clicked event from code, so whatever handler that button
            // has runs as soon as the page is built.
            Start_Search_button.SendClicked();

        }//-------------------------
        //  End Constructor



        //------------------
        //  Begin get_next_drive
        private string get_next_drive(int drive_number)
        {
            // Builds a two-digit key: 1 gives Drive01, 12 gives Drive12, and 123 is cut to its
            // last two digits, Drive23.
            string drive_digits = drive_number.ToString();

            if (drive_digits.Length < 2)
            {
                drive_digits = "0" + drive_digits;
            }

            drive_digits = drive_digits.Substring(drive_digits.Length - 2, 2);

            string next_drive = "Drive" + drive_digits;
           
            // A missing key returns an empty string, which Start_the_Search reads as no more
            // drives. A found path gets a trailing slash.
            if(Xamarin.Essentials.Preferences.ContainsKey(next_drive))
            {
                return Xamarin.Essentials.Preferences.Get(next_drive, "") + "/";
            }
            else
            {
                return "";
            }

        }
        //  End get_next_drive
        //------------------



        //------------------
        //Begin ToolbarItem_Option1_Clicked

        private async void ToolbarItem_Option1_Clicked(System.Object sender, System.EventArgs e)
        {

            // Hiding saves the choice at once. Showing also saves it, but makes the folder labels
            // visible only if a file has already been located.
            if (App.Display_Folder_Being_Searched)
            {
                Current_Display_Folder.IsVisible = false;
                Current_Display_Folder_Heading.IsVisible = false;
                App.Display_Folder_Being_Searched = false;
                Xamarin.Essentials.Preferences.Set("Display_Folder_Being_Searched", App.Display_Folder_Being_Searched);

                TB_1.Text = "Show Current Folder Display";
            }
            else
            {
                if(files_located > 0)
                {
                    Current_Display_Folder.IsVisible = true;
                    Current_Display_Folder_Heading.IsVisible = true;
                }

                App.Display_Folder_Being_Searched = true;
                Xamarin.Essentials.Preferences.Set("Display_Folder_Being_Searched", App.Display_Folder_Being_Searched);

                TB_1.Text = "Hide Current Folder Display";
            }
        }
        //End ToolbarItem_Option1_Clicked
        //------------------


        //Begin ToolbarItem_Option2_Clicked
        private async void ToolbarItem_Option2_Clicked(System.Object sender, System.EventArgs e)
        {

            App.backspace_count = 1; // Set on return.
            await Navigation.PushAsync(new Documentation_For_Search_Screen(), false);

        }
        //End ToolbarItem_Option2_Clicked
        //------------------




        //------------------
        //Begin ToolbarItem_Option3_Clicked
        private async void ToolbarItem_Option3_Clicked(System.Object sender, System.EventArgs e)
        {
            // Flips the spoken end-of-search message, saves it to preferences and rewrites the
            // caption to match.
            if (App.Speak_When_Search_All_done)
            {
                App.Speak_When_Search_All_done = false;
                Xamarin.Essentials.Preferences.Set("Speak_When_Search_All_done", App.Speak_When_Search_All_done);
                TB_3.Text = "Turn ON speaking \"Search is finished\"";
            }
            else
            {
                App.Speak_When_Search_All_done = true;
                Xamarin.Essentials.Preferences.Set("Speak_When_Search_All_done", App.Speak_When_Search_All_done);
                TB_3.Text = "Turn OFF speaking \"Search is finished\"";
            }

        }
        //End ToolbarItem_Option3_Clicked
        //------------------



        //------------------
        //Begin ToolbarItem_Option4_Clicked
        private async void ToolbarItem_Option4_Clicked(System.Object sender, System.EventArgs e)
        {
            // Flips the large-file notice setting, saves it, and shows or hides the current notice
            // straight away.
            if (App.Display_Large_File_Notice)
            {
                Large_File_Notice.IsVisible = false;
                App.Display_Large_File_Notice = false;
                Xamarin.Essentials.Preferences.Set("Display_Large_File_Notice", App.Display_Large_File_Notice);
                TB_4.Text = "Display \"Large File Notice\"";
            }
            else
            {
                Large_File_Notice.IsVisible = true;
                App.Display_Large_File_Notice = true;
                Xamarin.Essentials.Preferences.Set("Display_Large_File_Notice", App.Display_Large_File_Notice);
                TB_4.Text = "Do Not Display \"Large File Notice\"";
            }

        }
        //End ToolbarItem_Option4_Clicked
        //------------------



        //------------------
        //Begin ToolbarItem_Option5_Clicked
        private async void ToolbarItem_Option5_Clicked(System.Object sender, System.EventArgs e)
        {

            // The premium check runs before any prompt about the export file;
            // output_Hits_to_CSV_file checks it again.
            if (!App.check_for_premium_version())
            {
                DisplayAlert("PREMIUM FEATURE ONLY:", "This feature plus the other features listed on the main screen Menu are available for the nominal registration fee of $" +
                    App.App_Price + " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");
                return;
            }

            string destination_PCD = "";

            // The export always goes to the root of the primary shared storage, under the same
            // name as the cache CSV.
            destination_PCD = "/storage/emulated/0";

            string destination_CSV = destination_PCD + "/FindWiz_Hits.csv";

            destination_CSV_global = destination_CSV;

            // File.Copy in output_Hits_to_CSV_file does not overwrite, so an existing export has
            // to be deleted first. Answering NO ends here without exporting.
            if (File.Exists(destination_CSV))
            {

                bool answer = await DisplayAlert("Caution...", "CSV file \n\n=====================" +
                    " \n\n" + destination_CSV_global +
                    "\n\n=====================\n\n" +
                    "already exists. \n\nPress YES if you want to delete it.", "YES", "NO");


                if (answer)
                {
                    File.Delete(destination_CSV);
                }
                else
                {
                    return;
                }



            }
            output_Hits_to_CSV_file();

        }
        //End ToolbarItem_Option5_Clicked
        //------------------



        // Begin output_Hits_to_CSV_file
        private void output_Hits_to_CSV_file()
        {

            if (!App.check_for_premium_version())
            {
                DisplayAlert("PREMIUM FEATURE ONLY:", "This feature plus the ability to launch an App for a hit is available for the nominal registration fee of $" +
                    App.App_Price + " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");
                return;
            }

            // Hits are appended to the cache CSV while the search runs, so a copy is only allowed
            // when the search is paused or finished.
            if (!Pause_Flag && !search_is_finished)
            {
                DisplayAlert("Sorry...",
                "You must Pause the search or wait until it is finished before creating a CSV file.", "ok", " ");
                return;
            }

            if (Hits_Found < 1)
            {
                DisplayAlert("Sorry...",
                "The program must find Hits before creating a CSV file.", "ok", " ");
                return;
            }
            //--------------

            string destination_CSV = destination_CSV_global;


            // Copies the whole cache CSV, header included. File.Copy without the overwrite
            // argument throws if the destination already exists.
            File.Copy(csv_file_name, destination_CSV);//Only when it is finished

            DisplayAlert("The following CSV file has been created: ", destination_CSV, "ok", " ");

        }




        /// <summary>
        /// Drives the whole search. It resets state, then runs one traversal step per loop turn
        /// with an await in between so the UI can redraw. It also handles pausing and, when all
        /// drives are searched, moves on to the next saved drive.
        /// </summary>
        private async void Start_the_Search(object sender, EventArgs args)
        {
            if (App.Trace_Functions)
            {
                release_trace("Start_the_Search");
            }

            // Every traversal field starts from zero; a leftover re_entry_mode or read_sequence
            // would resume a folder from the previous search.
            search_is_finished = false;
            keep_searching = true;//Global
            cycle1 = false;//Global
            cycle1a = false;//Global
            loop_number = 0;//Global
            read_sequence = 0;//Global
            re_entry_mode = false;
            string finish_time = "";
            Start_Search_button.IsEnabled = false;
            Start_Search_button.IsVisible = false;
            Start_Search_label.IsVisible = false;
            Start_Search_label.Text = "Searching:\nPlease Wait";

            App.dont_back_out_of_this_page = true;


            next_folder_to_explode = 0;//GLOBAL

            App.Folders_Array.Clear();
            //--------------


            //Housekeeping
            //delete all from cache

            dont_delete_the_cache_CSV_file = false;

            // With the keep flag off, this clear also removes the old CSV. A fresh header is then
            // written and the flag set, so later cache clears during archive extraction keep the
            // file.
            clear_cache_directory();
            File.WriteAllText(csv_file_name, "Hit_No,File_Path,Search_Term,Number_Of_Hits,Context\n");

            //--------------------

            dont_delete_the_cache_CSV_file = true;

            if (App.Display_Folder_Being_Searched)
            {
                Current_Display_Folder.IsVisible = true;
                Current_Display_Folder_Heading.IsVisible = true;
            }
            else
            {
                Current_Display_Folder.IsVisible = false;
                Current_Display_Folder_Heading.IsVisible = false;
            }


            int seconds_counter = 0;

            System.Diagnostics.Stopwatch myStopwatch = System.Diagnostics.Stopwatch.StartNew();

            App.Hit_Files_Info.Clear();
            App.Bad_Files_Info.Clear();

            bool go_back_for_another_drive = true;

            // Drive numbering starts at 1, which is the Drive01 preference key.
            int entry_drive_selected = 1; //Pick up the start search drive (could be D1, D2, D3, etc.)

            files_located = 0;

            records_searched = 0;

            Hits_Found = 0;

            // With all drives on, the first start folder comes from Drive01, is saved to
            // preferences and gets drive code D1.
            if(App.Search_All_Drives_Status)
            {//Pull all available drives

                App.Start_Search_Folder = get_next_drive(entry_drive_selected);

                App.Start_Folder_Selected = true;//Global
                Xamarin.Essentials.Preferences.Set("Start_Folder_Selected", App.Start_Folder_Selected);

                Xamarin.Essentials.Preferences.Set("Start_Search_Folder", App.Start_Search_Folder);//Global


                App.Current_Drive_Code = "D1";
                //End Pull all available drives
            }
            else
            {
                // Both prefixes are cut before any test, so App.Start_Search_Folder must be at
                // least 17 characters long or Substring throws. Paths under /storage/emulated get
                // D1, other /storage/ paths get D2, and anything else gets D?.
                string check_for_Drive1 = (App.Start_Search_Folder).Substring(0, 9);

                string check_for_Drive1A = (App.Start_Search_Folder).Substring(0, 17);

                App.Current_Drive_Code = "D?";

                if (check_for_Drive1 == "/storage/")
                {
                    if (check_for_Drive1A == "/storage/emulated")
                    {
                        App.Current_Drive_Code = "D1";
                    }
                    else
                    {
                        App.Current_Drive_Code = "D2";
                    }
                } 
            }

            // The outer loop runs once per drive. The inner loop runs one traversal step per turn
            // until keep_searching goes false.
            while (go_back_for_another_drive)
            {

            while (keep_searching)//keep_searching goes false when search all folders done.
            {

                // After a large-file notice, half a second lets the notice render before the slow
                // read on the next step; otherwise a 1 ms await just hands control back to the UI.
                if (large_file_cycle_number == 1)
                {
                    await Task.Delay(500);//delay one half second
                }
                else
                {
                    await Task.Delay(1);//delay one tick
                }

                Pause_button.IsVisible = true;

                Loop_Through_Folders();//Sub routine

                // Set by Expand_one_Level when the free hit limit is reached. The alert is not
                // awaited and the flag is cleared, so it appears once.
                if (display_over_limit_message)
                {
                    DisplayAlert("5 Hit Limit Reached for the Free Version:", "Get unlimited hits and all other Premium features for $" + App.App_Price +
                            " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");

                    display_over_limit_message = false;
                }

                // The tracker label stays hidden until App.Hits_Tracker_Global holds something
                // other than a single space, but its text is refreshed on every step.
                if (App.Hits_Tracker_Global != " ")
                {
                    Hits_Tracker_Count.IsVisible = true;
                }

                Hits_Tracker_Count.Text = App.Hits_Tracker_Global;


                //Check for Pause
                while (Pause_Flag)
                {
                    // Pausing takes effect between steps. This loop waits 200 ms per turn and
                    // blinks the pause button between red and pink until Set_Pause_Flag clears the
                    // flag.
                    await Task.Delay(200);//delay two tenths of a second
                    Start_Search_label.IsVisible = false;
                    Start_Search_label.FontSize = 10;
                    Pause_button.Text = "Search Paused...\nResume Search";
                    if (Pause_button.TextColor == Color.Red)
                    {
                        Pause_button.TextColor = Color.Pink;
                    }
                    else
                    {
                        Pause_button.TextColor = Color.Red;
                    }

                }//End Check For Pause

                Pause_button.Text = "Pause Search";
                Pause_button.TextColor = Color.Blue;


                Start_Search_label.Text = "Searching:\nPlease Wait";
                Start_Search_label.IsVisible = true;

                // Counts loop turns, not seconds: after six turns the label colour flips and the
                // count starts again.
                seconds_counter = seconds_counter + 1;

                if (seconds_counter > 5)
                {
                    if (Start_Search_label.TextColor == Color.Red)
                    {
                        Start_Search_label.TextColor = Color.Black;
                    }
                    else
                    {
                        Start_Search_label.TextColor = Color.Red;
                    }

                    seconds_counter = 0;
                }

                // The stopwatch is stopped only to read it and restarted at once. TimeSpan.Hours
                // runs 0 to 23, so whole days are not shown.
                myStopwatch.Stop();
                var milli_seconds = myStopwatch.ElapsedMilliseconds;
                myStopwatch.Start();


                TimeSpan time = System.TimeSpan.FromMilliseconds(milli_seconds);



                finish_time = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
                                time.Hours,
                                time.Minutes,
                                time.Seconds);

                Time_Duration_label.Text = "Search time:\n" + finish_time;
                Time_Duration_label.IsVisible = true;

            }



            //--------------------------
            if(App.Search_All_Drives_Status)
            {//Pull all available drives
     
                // Tries the next drive key. If it exists, every traversal field is reset exactly
                // as at the start so the new drive is walked from its root.
                entry_drive_selected = entry_drive_selected + 1;
     
     
                string next_drive = get_next_drive(entry_drive_selected);
     
                if (next_drive != "")
                {
                    App.Start_Search_Folder = next_drive;
                    App.Start_Folder_Selected = true;//Global
                    Xamarin.Essentials.Preferences.Set("Start_Folder_Selected", App.Start_Folder_Selected);
                    Xamarin.Essentials.Preferences.Set("Start_Search_Folder", App.Start_Search_Folder);//Global
     
                    keep_searching = true;//Global

                    App.Folders_Array.Clear();//GLOBAL

                    cycle1 = false;//Global
                    cycle1a = false;//Global
                    loop_number = 0;//Global
                    read_sequence = 0;//Global
                    re_entry_mode = false;

                    next_folder_to_explode = 0;//GLOBAL


                    // Same drive-code rule and 17-character requirement as for the first drive.
                    string check_for_Drive1 = (App.Start_Search_Folder).Substring(0, 9);
                    string check_for_Drive1A = (App.Start_Search_Folder).Substring(0, 17);
                    App.Current_Drive_Code = "D?"; 

                    if (check_for_Drive1 == "/storage/")
                    {
                        if (check_for_Drive1A == "/storage/emulated")
                        {
                            App.Current_Drive_Code = "D1";
                        }
                        else
                        {
                            App.Current_Drive_Code = "D2";
                        }
                    }
                }
                else
                {
                    // A missing key ends the outer loop, so drives are only found while their keys
                    // are consecutive; a gap stops the search at the gap.
                    go_back_for_another_drive = false;
                }
                   
                //End Pull all available drives
            }
            else
            {
                // A single-folder search ends after one pass of the outer loop.
                go_back_for_another_drive = false;
            }


            }



            //**********************************************************
            Start_Search_label.TextColor = Color.Red;
            // Search over: swap the working labels for the finish time and offer New Search.
            Start_Search_label.IsEnabled = false;
            Start_Search_label.IsVisible = false;
            Time_Duration_label.IsVisible = false;
            End_Search_label.Text = "Search Done in\n" + finish_time;
            End_Search_label.IsVisible = true;
            New_Search_button.IsVisible = true;
            Pause_button.IsVisible = false;
            Pause_Flag = false;


            // The skipped-files button only appears when at least one conversion failed.
            if (App.Bad_Files_Info.Count > 0)
            {
                Bad_Files_button.Text = "Display\nSkipped files"; 
                Bad_Files_button.IsVisible = true;
            }




            // No hits, one hit and several hits get their own wording; for example 3 hits gives
            // "The Search Is Finished. 3 hits were found."
            string answer2 = "The Search Is Finished. ";

            if(Hits_Found == 0)
            {
                answer2 = answer2 + "No hits were found.";
            }

            if(Hits_Found == 1)
            {
                answer2 = answer2 + "1 hit was found.";
            }

            if(Hits_Found > 1)
            {
                answer2 = answer2 + Hits_Found.ToString() + " hits were found.";
            }

            if (App.Speak_When_Search_All_done)
            {
       await Xamarin.Essentials.TextToSpeech.SpeakAsync(answer2);
            }

                

            // Set last, after any speech has finished. Until then, with Pause_Flag false, CSV
            // export and hit taps stay blocked.
            search_is_finished = true;

        }//End Start_the_Search








        //Begin start_New_Search
        public async void Start_New_Search(object o, EventArgs e)
        {
            // Leaves this page for a new search: clears the cache, marks the app for restart and
            // closes the modal page.
            if (App.Trace_Functions)
            {
                release_trace("Start_New_Search");
            }

            App.dont_back_out_of_this_page = false;
            App.backspace_count = 0;

            // Turning the keep flag off lets the cache clear remove the hits CSV as well.
            dont_delete_the_cache_CSV_file = false;

            clear_cache_directory();

            App.restart_app = true;
            await Navigation.PopModalAsync();

        }
        //End Start_New_Search
        //***********


        //Begin Display_Bad_Files
        public async void Display_Bad_Files(object o, EventArgs e)
        {
            if (App.Trace_Functions)
            {
                release_trace("Display_Bad_Files");
            }

            // Opens the list of files that dump_to_bad_files collected.
            App.backspace_count = 0;
            await Navigation.PushModalAsync(new BadFilesDisplay(), false);

        }
        //End Display_Bad_Files
        //********************







        //Begin Set_Pause_Flag
        public async void Set_Pause_Flag(object o, EventArgs e)
        {
            if (App.Trace_Functions)
            {
                release_trace("Set_Pause_Flag");
            }

            // While paused the New Search button is offered; resuming hides it again.
            if (!Pause_Flag)
            {
                Pause_Flag = true;
                New_Search_button.IsVisible = true;
            }
            else
            {
                Pause_Flag = false;
                New_Search_button.IsVisible = false;
            }

        }
        //End Set_Pause_Flag
        //********************



        //---------
        //Begin Loop_Through_Folders

        private void Loop_Through_Folders()
        {

            if (App.Trace_Functions)
            {
                release_trace("Loop_Through_Folders");
            }

            // One traversal step. index_target is the array count, one past the last queued
            // folder.
            int index_target = App.Folders_Array.Count;


            // First step only: seed the queue with the start folder at index 0 and level 1, with
            // no first child yet (-1) and its children not yet counted (-1).
            if (!cycle1)
            {

                App.Folders_Array.Clear();

                Folder_Levels fl = new Folder_Levels();

                fl.Fname = App.Start_Search_Folder;

                fl.level = 1;

                fl.current_index = index_target;

                fl.Folder1stKid = -1;

                fl.folderORfile = true;

                fl.Exploded_children_qty = -1;

                fl.folderKids = true;

                App.Folders_Array.Add(fl);

                index_target = App.Folders_Array.Count;

            }

            cycle1 = true;

            // A fresh folder starts in phase 0 with its listing not yet read. If the queue head
            // has passed every queued entry, there is nothing left to expand and the search stops.
            if (!re_entry_mode)//GLOBAL
            {
                loop_number = 0;
                cycle1a = false;

                // Example: a start folder with two subfolders gives a count of 3. Once the third
                // entry has been expanded, next_folder_to_explode is 3 and the search ends, unless
                // that expansion queued more folders.
                if (next_folder_to_explode >= index_target)//GLOBAL: FULL STOP
                {
                    keep_searching = false;
                    return;
                }
            }



            // Phases 0 and 1 need another step, either on the folder being resumed or on the queue
            // head.
            if (loop_number < 2)
            {

                if (re_entry_mode)
                {
                    Expand_one_Level(re_entry_parent);
                    return;
                }
                else
                {
                    Expand_one_Level(next_folder_to_explode);
                    return;
                }


            }
            else
            {
                // Reached with loop_number at 2 while still in re-entry mode. If recursion is on
                // and some queued child had entries, the next step starts over from the queue
                // head; otherwise the search ends.
                if (App.Cbox1_Status && unexploded_children)
                {
                    keep_searching = true;
                    loop_number = 0;
                    re_entry_mode = false;
                }
                else
                {
                    keep_searching = false;
                    return;
                }


            }

            return;

        }
        //End Loop_Through_Folders
        //


        //Begin Expand_One_Level

        private void Expand_one_Level(int folder_index)
        {

            if (App.Trace_Functions)
            {
                release_trace("Expand_one_Level");
            }

            // Handles one child of the folder at folder_index and returns; the fields let the next
            // call carry on from there. index_targ is the index the next appended entry will get.
            int index_targ = App.Folders_Array.Count;


            // Only the first call for a folder moves the queue head on; re-entry calls for the
            // same folder must leave it alone.
            if (!re_entry_mode)
            {
                next_folder_to_explode = folder_index + 1;
            }

            int hit_index;

            string file_desc;

            string extension = "";

            string[] subdirectoryEntries2, FileEntries2;

            int number_of_hits_allowed = 5;

            Folder_Levels fl = new Folder_Levels();

            fl = (Folder_Levels)App.Folders_Array[folder_index];

            // Queue entries are always folders, so the current folder label follows the expansion.
            if (fl.folderORfile)
            {
                Current_Display_Folder.Text = fl.Fname;
            }


            // The folder is listed once, on its first call; later calls reuse the stored arrays
            // and counts.
            if (!cycle1a)
            {
                string directory_to_test;


                // /storage/emulated itself is listed as /storage/emulated/0.
                if (fl.Fname == "/storage/emulated/" || fl.Fname == "/storage/emulated")
                {
                    directory_to_test = "/storage/emulated/0";
                }
                else
                {
                    directory_to_test = fl.Fname;
                }


                subdirectoryEntries = Directory.GetDirectories(directory_to_test);//Returns an array of directories (always)

                FileEntries = Directory.GetFiles(directory_to_test);//Returns an array of files is any (always)

                kid_position = false;

                dir_count = 0;

                subdirectoryEntries_Count = subdirectoryEntries.Count();

                FileEntries_Count = FileEntries.Count();

                read_sequence = 0;

            }//End if cycle1a 


            if (loop_number == 0)
            {
                cycle1a = true;

                // Phase 0: skip the first read_sequence readable subfolders, queue the next one
                // and return, so each call adds one folder entry. For example, with read_sequence
                // 2 and subfolders A, B and C, A and B are skipped, C is queued and read_sequence
                // becomes 3.
                int temp_read_sequence = 0;

                foreach (string subdir in subdirectoryEntries)
                {
                    // A subfolder whose listing throws is skipped before it is counted.
                    // read_sequence therefore counts only readable subfolders, and the skip stays
                    // in line on the next call.
                    try
                    {
                        //We use the subdirectory line here to catch an InvalidOperationError that we cannot catch any other way.
                        //If we skip it - we then miss an entire directory.

                        subdirectoryEntries2 = Directory.GetDirectories(subdir);//Returns an array of directories (always)

                        FileEntries2 = Directory.GetFiles(subdir);//Returns an array of files is any (always)
                    }
                    catch { continue; }

                    // Already handled on an earlier step: only move the local counter on.
                    if (temp_read_sequence != read_sequence)//GLOBAL
                    {
                        temp_read_sequence = temp_read_sequence + 1;
                    }
                    else
                    {
                        read_sequence = read_sequence + 1;

                        // While the start folder is expanded, the tracker names each subfolder as
                        // it is queued.
                        if(App.Start_Search_Folder == fl.Fname)
                        {
                            App.Hits_Tracker_Global = "First pass for Start folder. Reading folder " + subdir;
                        }





                        // The parent records its first child's index and its total child count
                        // once, when its first entry is queued.
                        if (!kid_position && fl.Folder1stKid == -1)
                        {
                            fl.Folder1stKid = index_targ;
                            fl.Exploded_children_qty = subdirectoryEntries_Count + FileEntries_Count;
                            App.Folders_Array[folder_index] = fl;
                        }


                        // Queue entry for the subfolder: the index it will have in
                        // App.Folders_Array, a link to its parent, one level deeper, and no
                        // children recorded yet.
                        Folder_Levels fl2 = new Folder_Levels();

                        fl2.current_index = index_targ;
                        index_targ = index_targ + 1;

                        fl2.Fname = subdir;

                        fl2.FolderParent = fl.current_index;

                        fl2.folderORfile = true;

                        fl2.level = fl.level + 1;

                        fl2.Folder1stKid = -1;

                        fl2.Exploded_children_qty = -1;

                        // A subfolder with neither files nor subfolders is marked as childless.
                        // Any other subfolder also sets unexploded_children.
                        if (FileEntries2.Length == 0 && subdirectoryEntries2.Length == 0)
                        {
                            fl2.folderKids = false;
                        }
                        else
                        {
                            fl2.folderKids = true;
                            unexploded_children = true;
                        }


                        dir_count = dir_count + 1;

                        // The last subfolder gets -1 as its next sibling only when no files
                        // follow; otherwise the sibling is the next index. For example, 2
                        // subfolders and no files give the second one -1, while with 1 file it
                        // gets index_targ.
                        if (dir_count == subdirectoryEntries_Count && FileEntries_Count == 0)
                        {
                            fl2.FolderNextSibling = -1;
                        }
                        else
                        {
                            fl2.FolderNextSibling = index_targ;
                        }

                        kid_position = true;

                        App.Folders_Array.Add(fl2);

                        // Marks this folder to be resumed on the next step.
                        re_entry_mode = true;
                        re_entry_parent = folder_index;


                        return;

                    }//End if.Else - cycle 1a = false
                }//End subdirectoryEntries

                // All subfolders queued: move to phase 1, restart both counters for the files, and
                // fall through to handle the first file in this same call.
                loop_number = 1;
                dir_count = 0;
                read_sequence = 0;

            }//End if loop_number = 0


            if (loop_number == 1)
            {
                int temp_read_sequence = 0;
                // Phase 1 uses the same skip-then-handle pattern as phase 0, one file per call.
                foreach (string source_path in FileEntries)
                {

                    if (temp_read_sequence != read_sequence)//GLOBAL
                    {
                        temp_read_sequence = temp_read_sequence + 1;
                    }
                    else
                    {
                        read_sequence = read_sequence + 1;

                        // Folder1stKid is set from a file only when no subfolder entry was queued
                        // for this folder.
                        if (!kid_position && fl.Folder1stKid == -1)
                        {
                            fl.Folder1stKid = index_targ;
                            App.Folders_Array[folder_index] = fl;
                        }



                        // File entries are built like folder entries but are never appended to
                        // App.Folders_Array; an entry is kept only in App.Hit_Files_Info, when the
                        // file has a hit.
                        Folder_Levels fl2 = new Folder_Levels();


                        fl2.current_index = index_targ;
                        index_targ = index_targ + 1;


                        fl2.Fname = source_path;

                        fl2.FolderParent = fl.current_index;

                        fl2.folderORfile = false;//Since it is a file

                        fl2.level = fl.level + 1;

                        dir_count = dir_count + 1;

                        // The last file of the listing gets -1 as its next sibling.
                        if (dir_count >= FileEntries_Count)
                        {
                            fl2.FolderNextSibling = -1;
                        }
                        else
                        {
                            fl2.FolderNextSibling = index_targ;
                        }

                        file_desc = fl2.Fname;

                        // The second pass over a large file runs with large_file_cycle_number at
                        // 1, so the file is counted only on its first pass.
                        if (large_file_cycle_number == 0)
                        {
                            files_located = files_located + 1;//Global
                        }

                        bool is_an_approved_type = false;

                       


                                //--------------
                            int last_dot = file_desc.LastIndexOf(".");

                            // Only extensions of three or more characters are accepted, because
                            // the dot must come before the last three characters. "a.pdf" gives
                            // "pdf"; "a.gz" is rejected.
                            if (last_dot >= 0 && last_dot < (file_desc.Length - 3))
                            {
                                extension = file_desc.Substring(last_dot + 1, file_desc.Length - (last_dot + 1));

                                // BinarySearch only answers correctly if App.Selected_File_Types
                                // is sorted for the default comparer and holds lowercase entries,
                                // since the extension is lowercased before the lookup.
                                if (App.Selected_File_Types.BinarySearch(extension.ToLower()) >= 0)
                                { 
                                    is_an_approved_type = true;
                                }
                            } //End look for an extention on the file.
                        //------------------



                        if (is_an_approved_type)
                        {

                            if (large_file_cycle_number == 0)
                            {
                                records_searched = records_searched + 1;//Global
                            }

                            // Returns false both for no hit and for the first pass over a large
                            // file; the large_file_cycle_number test below tells the two apart.
                            bool hit_was_found = Search_A_File(file_desc, extension);


                            if (hit_was_found)
                            {
                                // Count_The_Hits reads text_global as Search_A_File left it, so it
                                // must run before the clearing just below.
                                Count_The_Hits();
                            }

                            //Clear the string if there if any
                            if (text_global != "")
                            {
                                text_global.Remove(0);
                                text_global = "";
                            }

                            if (hit_was_found)
                            {

                                // The new entry's index in App.Hit_Files_Info becomes the row id,
                                // which OnInfoButtonClicked later uses to find the path.
                                App.Hit_Files_Info.Add(fl2);

                                hit_index = App.Hit_Files_Info.Count - 1;

                                // Add_a_row numbers the row as Hits_Found + 1, so Hits_Found goes
                                // up only after the call.
                                Row_count = Add_a_row(Row_count, 0, file_desc, hit_index);

                                Hits_Found = Hits_Found + 1;
                                Large_File_Notice.IsVisible = false;
                            }
                            else
                            {


                                // First pass over a large file: stay on this folder and step
                                // read_sequence back by one, so the next call reaches the same
                                // file and reads it this time.
                                if (large_file_cycle_number == 1)
                                {
                                    re_entry_mode = true;
                                    re_entry_parent = folder_index;
                                    read_sequence = read_sequence - 1; ;//Restore to read the last file.
                                    return;
                                }
                                else
                                {
                                    // A file read normally without a hit also hides any notice
                                    // left from an earlier large file.
                                    Large_File_Notice.IsVisible = false;
                                }

                            }


                        }
                        //End if is an approved type

                        App.Hits_Tracker_Global = "Files Located: " + files_located.ToString() +
                            "   Files Searched: " + records_searched.ToString() + "    Hits Found: " + Hits_Found.ToString();

                        // Free-version cap: at exactly five hits the traversal stops at once. The
                        // equality test works because Hits_Found rises by one per file.
                        if(!more_than_x_hits_allowed) 
                        {
                            if(Hits_Found == number_of_hits_allowed)
                            {
                                //Cut things short
                                display_over_limit_message = true;
                                loop_number = 2;
                                keep_searching = false;

                                Current_Display_Folder.Text = fl.Fname;
                                return;
                            }
                        }

                        if (Hits_Found > 0)
                        {
                            Hit_Heading.IsVisible = true;
                        }

                        // Each handled file ends the step and marks this folder to be resumed.
                        re_entry_mode = true;
                        re_entry_parent = folder_index;
                        return;
                                               

                    }//End else if temp_read_sequence != read_sequence
                }//End FileEntries

                // Repeats the cap check once the last file of a folder has been handled.
                if (!more_than_x_hits_allowed)
                {
                    if (Hits_Found == number_of_hits_allowed)
                    {
                        //Cut things short
                        display_over_limit_message = true;
                        loop_number = 2;
                        keep_searching = false;

                        Current_Display_Folder.Text = fl.Fname;
                        return;
                    }
                }



                // Without App.Cbox1_Status, the search ends when the first expanded folder has
                // finished its files. Levels start at 1 and queue entries are all folders, so the
                // inner tests always pass, and subfolders already queued are never expanded.
                if(!App.Cbox1_Status)
                {
                    if(fl.level > 0)
                    {
                        if(fl.folderORfile)
                        {
                            //Cut things short
                            loop_number = 2;
                            keep_searching = false;

                            App.Hits_Tracker_Global = "Files Located: " + files_located.ToString() +
                            "   Files Searched: " + records_searched.ToString() + "    Hits Found: " + Hits_Found.ToString();

                            Current_Display_Folder.Text = fl.Fname;
                            return;
                        }

                    }
                }

                // Folder finished: leaving re-entry mode makes the next step take the queue head,
                // and clearing cycle1a forces a fresh listing.
                loop_number = 2;
                cycle1a = false;
                re_entry_mode = false;

            }//End if loop_number = 1


            return;

        }//End  Expand_one_Level
        //~~~~~~~~~~~~~~~~~~~


        //Begin Add_a_row
        private int Add_a_row(int Row_count, int icon_column, string description, int folder_index)
        {

            if (App.Trace_Functions)
            {
                release_trace("Add_a_row");
            }

            int grid_children_count = 0;


            // Builds one tappable row for a hit file and appends the matching CSV line. The row
            // index passed in is filled, and the next index is returned.
            grid_children_count = Hits_grid.RowDefinitions.Count;


            string hit_loc = folder_index.ToString();


            bool add_row;

            string line_to_file;

            string hit_line = "";

            // A row definition is added only when the grid has no row at this index yet; existing
            // definitions are reused.
            if (Row_count >= grid_children_count)
            {
                add_row = true;
            }
            else
            {
                add_row = false;
            }


            //===========
            if (add_row)//GLOBAL
            {

                Hits_grid.RowDefinitions.Add(new RowDefinition { Height = App.required_grid_row_height });

            }//End if add row



            //---------
            string stripped_desc = stripped_description(description);


            // FileInfo.Length throws FileNotFoundException if the file has gone since it was
            // searched.
            FileInfo file_inf = new FileInfo(description);

            long fsize = file_inf.Length;


            //---------

            FormattedString df1 = new FormattedString();


            //Add Drive Locator and Hit Number

            df1.Spans.Add(new Span
            {
                Text = App.Current_Drive_Code + " ",//Drive locator not part of context string yet.
                BackgroundColor = Color.Orange,
                ForegroundColor = Color.AliceBlue,
                FontSize = 15,
                FontAttributes = FontAttributes.Italic
            }) ;

            // Hits_Found has not yet been incremented for this file, so the first hit reads "Hit
            // #1".
            string temp_hit_number = "(Hit #" + (Hits_Found + 1).ToString() + ") ";

            // A content hit shows the file name, or the shortened name Search_A_File made when it
            // was too long. A name hit shows the name split around the matched text, with the
            // match highlighted.
            if (!hit_just_found_in_file_name)
            {
                if (App.Abreviated_Description_Used)
                {
                    df1.Spans.Add(new Span
                    {
                        Text = temp_hit_number + App.Abreviated_Description,
                        BackgroundColor = Color.Blue,
                        ForegroundColor = Color.White,
                        FontSize = 15,
                        FontAttributes = FontAttributes.Italic
                    });
                }
                else
                {
                    df1.Spans.Add(new Span
                    {
                        Text = temp_hit_number + stripped_desc,
                        BackgroundColor = Color.Blue,
                        ForegroundColor = Color.White,
                        FontSize = 15,
                        FontAttributes = FontAttributes.Italic
                    });

                }

            }
            else
            {
                df1.Spans.Add(new Span
                {
                    Text = temp_hit_number,
                    BackgroundColor = Color.Blue,
                    ForegroundColor = Color.White,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });


                df1.Spans.Add(new Span
                {
                    Text = fname_context_before,
                    BackgroundColor = Color.Blue,
                    ForegroundColor = Color.White,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });

                df1.Spans.Add(new Span
                {
                    Text = fname_hit_string,
                    BackgroundColor = Color.Black,
                    ForegroundColor = Color.LawnGreen,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });
                df1.Spans.Add(new Span
                {
                    Text = fname_context_after,
                    BackgroundColor = Color.Blue,
                    ForegroundColor = Color.White,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });

            }



            // A name-only hit was not found in the contents, so the per-file count is set to 1.
            if (hit_just_found_in_file_name)
            {
                App.Number_Of_Hits_In_This_File = 1;
            }


            // Sizes are whole KB by integer division: 1,500 bytes shows 1 KB, and anything under
            // 1,024 bytes shows 0 KB.
            df1.Spans.Add(new Span
            {
                Text = " Size: " + String.Format("{0:#,0}", (fsize / 1024)) + " KB",
                ForegroundColor = Color.FromHex("#f4d03f"),
                BackgroundColor = Color.FromHex("#154360"),
                FontSize = 15,
                FontAttributes = FontAttributes.Italic
            });//~~~~~~~~~~~~~~~



            df1.Spans.Add(new Span
            {
                Text = " Term: " + App.Last_Search_Term_Used + " ",
                ForegroundColor = Color.White,
                BackgroundColor = Color.Black,
                FontSize = 15,
                FontAttributes = FontAttributes.Italic
            }); ;


            df1.Spans.Add(new Span
            {
                Text = " Hits: " + String.Format("{0:#,0}", (App.Number_Of_Hits_In_This_File)) + "",
                ForegroundColor = Color.White,
                BackgroundColor = Color.FromHex("#ea418e"),
                FontSize = 15,
                FontAttributes = FontAttributes.Italic
            });


            df1.Spans.Add(new Span
            {
                Text = " " + context_before,
                ForegroundColor = Color.Blue,
                FontSize = 15,
                FontAttributes = FontAttributes.Italic
            });



            // A content match is highlighted here. For a name hit these fields are shown plain,
            // because the match is already highlighted in the name.
            if (!hit_just_found_in_file_name)
            {
                df1.Spans.Add(new Span
                {
                    Text = Search_Hit_string,
                    BackgroundColor = Color.Black,
                    ForegroundColor = Color.LawnGreen,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });


            }
            else
            {
                df1.Spans.Add(new Span
                {
                    Text = Search_Hit_string,
                    ForegroundColor = Color.Blue,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });
            }

            df1.Spans.Add(new Span
            {
                Text = context_after,
                ForegroundColor = Color.Blue,
                FontSize = 15,
                FontAttributes = FontAttributes.Italic
            });




            string hits_as_string = App.Number_Of_Hits_In_This_File.ToString();

            string contains_file_name = "N";
            if (hit_just_found_in_file_name)
            {
                contains_file_name = "Y";
            }

            // The row id has the form index;count;term;Y-or-N, for example 3;12;apple;N.
            // OnInfoButtonClicked splits it on the first three semicolons, so the fields must stay
            // in this order.
            string hit_id = hit_loc + ";" + hits_as_string + ";" + App.Last_Search_Term_Used + ";" + contains_file_name;

            Label label = new Label { FormattedText = df1, BackgroundColor = Color.AliceBlue, StyleId = hit_id };


            TapGestureRecognizer gr = new TapGestureRecognizer();

            // The tapped label arrives as sender, and its StyleId carries the id above.
            gr.Tapped += (s, e) => OnInfoButtonClicked(s, e);


            label.GestureRecognizers.Add(gr);
            //-----



            Hits_grid.Children.Add(label, icon_column, Row_count);


            // The context is wrapped in quotes and massage_string then doubles any quotes inside
            // it; the path and the term are only wrapped in quotes.
            hit_line = "\"" + context_before + Search_Hit_string + context_after + "\"";

            hit_line = massage_string(hit_line);

            string file_desc_quoted = "\"" + description + "\"";

            string term_quoted = "\"" + App.Last_Search_Term_Used + "\"";

            // The columns follow the header written in Start_the_Search: hit number text, path,
            // term, count and context.
            line_to_file = (temp_hit_number + "," + file_desc_quoted + "," + term_quoted + "," + hits_as_string + "," + hit_line + "\n");

            File.AppendAllText(csv_file_name, line_to_file);

            return Row_count = Row_count + 1; ;
        }
        //End Add_a_row
        //************





        private void release_trace(string trace_point)
        {

            // Writes the function name and the local clock time to the console.
            DateTime now = DateTime.Now;

            var answer = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
                                now.Hour,
                                now.Minute,
                                now.Second);


            string trace_time = "       Trace time: " + answer;


            Console.WriteLine(">>>> FUNCTION RUNNING: " + trace_point + trace_time + "\n");


        }


        private string massage_string(string in_string)
        {//Puts quotes around string so it gets read as one cell if pasted in a CSV file.


            // Expects input already wrapped in one quote at each end. It drops the first and last
            // characters, doubles every quote in between and wraps the result again, so "a"b"
            // becomes "a""b". Input shorter than two characters yields just two quotes.
            string string_out = "\"";

            int in_string_lenght = in_string.Length;



            for (int i = 1; i < in_string_lenght - 1; i = i + 1)
            {

                if (in_string.Substring(i, 1) == "\"")
                {
                    string_out = string_out + "\"";
                }

                string_out = string_out + in_string.Substring(i, 1);

            }


            string_out = string_out + "\"";


            return string_out;

        }//============



        //Begin Abreviate_File_Lenght
        private string Abreviate_File_Lenght(string description, string file_extension)
        {

            // Keeps hit_context_lenght minus the extension length minus 20 characters, then adds "
            // (cont'd)." (10 characters) and the extension, so the result is hit_context_lenght -
            // 10 long. With 60 and "pdf", 37 characters are kept and the result has 50. Substring
            // throws if hit_context_lenght is below the extension length plus 20.
            return description.Substring(0, App.hit_context_lenght - file_extension.Length - 20) + " (cont'd)." + file_extension;
        }
        //End Abreviate_File_Lenght
        //********************



        private string stripped_description(string description)
        {

            // Returns the text after the last slash: /a/b.txt gives b.txt. A path with no slash,
            // or whose only slash is its first character, is returned whole.
            int last_slash = description.LastIndexOf("/");

            

            string file_name;

            if (last_slash > 0)
            {
                file_name = description.Substring((last_slash + 1), (description.Length - last_slash - 1));
            }
            else
            {
                file_name = description;
            }

            return file_name;

        }



        //Begin OnInfoButtonClicked
        private async void OnInfoButtonClicked(object sender, EventArgs args)
        {//Opened when a Hit on the Hit screen is clicked on

            if (App.Trace_Functions)
            {
                release_trace("OnInfoButtonClicked");
            }

            // The search shares text_global and the App fields set below, so hit details are only
            // opened while no search step can run.
            if (!Pause_Flag && !search_is_finished)
            {

                await DisplayAlert("Sorry...",
                "You must Pause the search or wait until it is finished before clicking one of the hits for more info.", "ok", " ");

                return;
            }

            string hit_id = (((Label)sender).StyleId);

            // Parsing "3;12;apple;N" finds semicolons at 1, 4 and 10. That gives index 3, count
            // 12, term "apple" (5 characters from position 5) and flag "N".
            int first_semi = hit_id.IndexOf(";", 0);

            int second_semi = hit_id.IndexOf(";", first_semi + 1);

            int third_semi = hit_id.IndexOf(";", second_semi + 1);

            int folder_index = Convert.ToInt32(hit_id.Substring(0, first_semi));

            App.Number_Of_Hits_In_This_File = Convert.ToInt32(hit_id.Substring(first_semi + 1, second_semi - first_semi - 1));//global


            App.Number_Of_Hits_In_This_File_OS = App.Number_Of_Hits_In_This_File;

            App.hit_just_found_in_file_name_YorN = "";//reset

            App.hit_just_found_in_file_name_YorN = hit_id.Substring(third_semi + 1, 1);//Global

            string hit_file_path = retrieve_folder_path(folder_index);

            App.File_Path_For_Scanning = hit_file_path;




            //#########

            App.Last_Search_Term_Used =  hit_id.Substring(second_semi + 1, third_semi - second_semi-1);//Global

            App.Last_Search_Term_Used_OS = App.Last_Search_Term_Used;//Global: Saved for later use



            // Any term that does not equal App.Search_Term1 is treated as the second term.
            if (App.Last_Search_Term_Used == App.Search_Term1)//Global
            {
                App.last_term_used = 1;//Global
            }
            else
            {
                App.last_term_used = 2;//Global
            }
            //#########



            FileInfo file_inf = new FileInfo(hit_file_path);

            long fsize = file_inf.Length;

            // Files over 150 KB get a loading overlay while their text is extracted. The 800 ms
            // await lets it appear first, because extraction runs synchronously on this UI
            // handler.
            long size_too_big = 150 * 1024;

            App.Size_OF_File_Path_For_Scanning = "File Size: " + String.Format("{0:#,0}", (fsize / 1024)) + " KB";

            if (fsize > size_too_big)
            {
              Acr.UserDialogs.UserDialogs.Instance.ShowLoading(
                    "Loading a large file...Please Wait\nSize: " + String.Format("{0:#,0}", (fsize / 1024)) + " KB", Acr.UserDialogs.MaskType.Black);
              await Task.Delay(800);//delay eight tenths of a second
            }


            // Extracts the file's text again and fills App.File_Contents_Verbatim and
            // App.File_Contents_For_Scanning for the scan screen.
            Save_text_for_file_path();


            if (fsize > size_too_big)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }





            // Highlighting is capped at App.Max_Hits_In_A_File, and the message says so when the
            // stored count is larger.
            bool plus_20_hits = false;
            if (App.Number_Of_Hits_In_This_File > App.Max_Hits_In_A_File)
            {
                plus_20_hits = true;
            }

            string hot_spot_label = "";

            if (plus_20_hits)
            {
                hot_spot_label = "Highlighting the first " + App.Max_Hits_In_A_File.ToString() + " hits of " + App.Number_Of_Hits_In_This_File.ToString() + " Hits...Please Wait";
            }
            else
            {
                hot_spot_label = "Highlighting " + App.Number_Of_Hits_In_This_File.ToString() + " Hits...Please Wait";
            }





            if (App.Number_Of_Hits_In_This_File > 0)
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading(hot_spot_label, Acr.UserDialogs.MaskType.Black);
                await Task.Delay(400);//delay four tenth of second
            }


            // HideLoading runs in every case, which also removes the large-file overlay.
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();


            // A waiting popup is pushed and flagged on App before Scan_A_File opens as a modal
            // page.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup_For_Waiting(), true);

            App.Wait_Popup_Is_currently_Displayed = true;

            await Navigation.PushModalAsync(new NavigationPage(new Scan_A_File()));

        }
        //End OnInfoButtonClicked
        //********************


        private void Hit_Label_Tapped(object s, EventArgs e)
        {
            OnInfoButtonClicked(s, e);
        }




        //=========================
        //Begin Count_The_Hits
        private void Count_The_Hits()
        {

            if (App.Trace_Functions)
            {
                release_trace("Count_The_Hits");
            }

            // Counts matches of the current terms by restarting Universal_Searcher just past each
            // match. It stops at the end of the text, at the first miss, or at
            // App.Max_Hits_In_A_File.
            bool keep_checking = true;

            App.Number_Of_Hits_In_This_File = 0;

            int loc1 = 0;

            int full_length = 0;

            Universal_Searcher Susie = new Universal_Searcher();

            // Lowercased unless App.Cbox4_Status asks for a case-sensitive search. full_length
            // stays valid after the replacement below, because each tab, newline or return becomes
            // exactly one space.
            if (!App.Cbox4_Status)
            {

                App.text_global_for_Search = text_global.ToLower();


                full_length = App.text_global_for_Search.Length;

            }
            else
            {
                App.text_global_for_Search = text_global;

                full_length = App.text_global_for_Search.Length;

            }


            //Remove Tabs Etc.
            App.text_global_for_Search = (Regex.Replace(App.text_global_for_Search, @"\t|\n|\r", " "));


            // The flag is raised for the counting loop only and lowered again at the end.
            App.search_called_from_scan_a_file = true;//Global

            App.scan_a_file_term_to_use = App.last_term_used;//Global

            while (keep_checking)
            {

                if (Susie.Search_a_File(App.text_global_for_Search, loc1))
                {
                    App.Number_Of_Hits_In_This_File = App.Number_Of_Hits_In_This_File + 1;
                    // The next search starts right after the match: a hit at 40 with length 5
                    // restarts at 45. Each match is counted once, and overlapping matches are not
                    // counted.
                    loc1 = App.last_loc + App.last_lenght;
                    if (loc1 > full_length)
                    {
                        keep_checking = false;
                    }

                    // For example, with a cap of 20 the loop ends on the twentieth hit.
                    if (App.Number_Of_Hits_In_This_File >= App.Max_Hits_In_A_File)
                    {
                        keep_checking = false;
                    }

                }
                else
                {
                    keep_checking = false;
                }
            }//End While

            App.search_called_from_scan_a_file = false;

        }
        //End Count_The_Hits
        //##################




        private void Save_text_for_file_path()
        {

            if (App.Trace_Functions)
            {
                release_trace("Save_text_for_file_path");
            }

            // The extension is the text after the last dot. With no dot, LastIndexOf gives -1 and
            // the whole path is taken; it matches no case in unformat and text_global stays as it
            // was.
            int temp_loc = App.File_Path_For_Scanning.LastIndexOf(".");

            string file_extension = App.File_Path_For_Scanning.Substring(temp_loc + 1, App.File_Path_For_Scanning.Length - temp_loc - 1);


            unformat(file_extension, App.File_Path_For_Scanning);


            //Remove Tabs Etc.
            text_global = (Regex.Replace(text_global, @"\t|\n|\r", " "));


            //Save a copy
            if (App.hit_just_found_in_file_name_YorN == "Y")
            {
                // Name-only hits get an explanatory header in front of the contents, and it ends
                // up in both saved copies.
                text_global = "+++ This is ONLY a placeholder for the " + App.Search_Term + " keyword, which was ONLY found in the file name, and NOT in this file. Nevertheless, this allows you to perform AD-HOC searches in this file. +++\n\n" + text_global;
            }

            // The verbatim copy keeps the original case for display. The scanning copy below is
            // lowercased unless the search is case-sensitive.
            App.File_Contents_Verbatim = text_global;

            if (!App.Cbox4_Status)
            {
                temp_loc = text_global.ToLower().IndexOf(App.Search_Term.ToLower());
                text_global = text_global.ToLower();
            }
            else
            {
                temp_loc = text_global.IndexOf(App.Search_Term);
            }


            App.File_Contents_For_Scanning = text_global;

            //Clear the string if there if any
            text_global.Remove(0);
            // Emptied so the next file starts with no leftover text.
            text_global = "";


        }//End Save_text_for_file_path


        private string retrieve_folder_path(int folder_index)
        {

            if (App.Trace_Functions)
            {
                release_trace("retrieve_folder_path");
            }

            // The index comes from a row id and points into App.Hit_Files_Info, not
            // App.Folders_Array.
            Folder_Levels fl = new Folder_Levels();

            fl = (Folder_Levels)App.Hit_Files_Info[folder_index];

            return fl.Fname;


        }







        //Begin Search_A_File
        private bool Search_A_File(string filePath, string file_extension)
        {

            if (App.Trace_Functions)
            {
                release_trace("Search_A_File");
            }

            // Finds the first hit in one file's text or, failing that and with App.Cbox18_Status
            // on, in its name. The snippet and its context are left in fields for Add_a_row.
            Universal_Searcher Susie = new Universal_Searcher();

            int sel_one_hit_loc = 0;

            int sel_one_hit_length = 0;


            if (App.Trace_Functions)
            {
                Console.WriteLine(">>>>FUNCTION RUNNING: Search_A_File\n");
            }

            FileInfo file_inf = new FileInfo(filePath);

            long fsize = file_inf.Length;
            
            // Over 102,400 bytes on the first pass: fill and show the notice, scroll the hits list
            // to the top and return without reading. The caller runs this file again on the next
            // step, with large_file_cycle_number at 1, which is reset to 0 just below.
            if (fsize > 102400 && large_file_cycle_number == 0)
            {
                large_file_cycle_number = 1;
                FormattedString df1 = new FormattedString();

                df1.Spans.Add(new Span
                {
                    Text = "LARGE File (> 100 KB) being searched, so please be patient. Name: ",
                    BackgroundColor = Color.Yellow,
                    ForegroundColor = Color.Black,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });



                df1.Spans.Add(new Span
                {
                    Text = filePath + "\n",
                    BackgroundColor = Color.Blue,
                    ForegroundColor = Color.White,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });



                df1.Spans.Add(new Span
                {
                    Text = "Size: " + String.Format("{0:#,0}", (fsize / 1024)) + " KB",
                    BackgroundColor = Color.Yellow,
                    ForegroundColor = Color.Red,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Italic
                });

                Large_File_Notice.FormattedText = df1;

                if (App.Display_Large_File_Notice)
                {
                    Large_File_Notice.IsVisible = true;
                }

                
                Hits_scrollview.ScrollToAsync(0, 0, true);

                return false;

            }
           
            if(large_file_cycle_number == 1)
            {
                large_file_cycle_number = 0;
            }



            // Fills text_global from the file and may set conversion_was_unsuccessful.
            unformat(file_extension, filePath);



            if (conversion_was_unsuccessful)
            {
                return false;
            }


            //Remove Tabs Etc.
            text_global = (Regex.Replace(text_global, @"\t|\n|\r", " "));

            // The verbatim copy keeps the original case. Hit positions found in the possibly
            // lowercased text_global are used to cut it, which works only while lowercasing leaves
            // every character at its index.
            App.File_Contents_Verbatim = text_global;

            if (!App.Cbox4_Status)
            {
                text_global = text_global.ToLower();
            }



            // Cleared for each file so a name-hit flag never carries over to a content hit.
            hit_just_found_in_file_name = false;

            if (Susie.Search_a_File(text_global, 0))
            {//Search the text itself in the file, saving the Hit string and making it a drop location

                string desc2 = stripped_description(filePath);

                // Names too long to leave 20 characters for context are shortened. With a context
                // length of 60, a 70-character name becomes 50 characters.
                if (desc2.Length + 20 > App.hit_context_lenght)
                {
                    desc2 = Abreviate_File_Lenght(desc2, file_extension);

                    App.Abreviated_Description = desc2;//Global


                    App.Abreviated_Description_Used = true;//Global
                }
                else
                {
                    App.Abreviated_Description_Used = false;//Global
                }




                // With an OR relation, the searcher's last match is used. Otherwise the first
                // term's match is used, unless that term is negated, in which case the second
                // term's is used. When both are negated, the last check picks the first term
                // again.
                if (App.or_relationship)
                {
                    sel_one_hit_loc = App.last_loc;
                    sel_one_hit_length = App.last_lenght;
                }
                else
                {
                    sel_one_hit_loc = App.t1_last_loc;
                    sel_one_hit_length = App.t1_last_lenght;

                    if (App.t1_is_neg)
                    {
                        sel_one_hit_loc = App.t2_last_loc;
                        sel_one_hit_length = App.t2_last_lenght;
                    }

                    if (App.t2_is_neg)
                    {
                        sel_one_hit_loc = App.t1_last_loc;
                        sel_one_hit_length = App.t1_last_lenght;
                    }
                }

                // Cut from the verbatim copy so the hit keeps its original case.
                Search_Hit_string = App.File_Contents_Verbatim.Substring(sel_one_hit_loc, sel_one_hit_length);



                int old_last_loc = sel_one_hit_loc;
                int old_last_lenght = sel_one_hit_length;


                int context_before_loc = old_last_loc;



                // The context before ends right at the hit and is shortened by the name length so
                // the row fits. With a context length of 100, a 30-character name and a hit at
                // 500, it takes 70 characters starting at 430. Names are at most context length -
                // 10, so at least 10 characters are taken.
                if (context_before_loc >= App.hit_context_lenght)
                {

                    if (App.hit_context_lenght - desc2.Length + 20 > 0)
                    {
                        context_before = App.File_Contents_Verbatim.Substring((context_before_loc - App.hit_context_lenght) + desc2.Length, App.hit_context_lenght - desc2.Length);
                    }
                    else
                    {
                        context_before = "";
                    }

                }
                else
                {
                    // A hit closer to the start than the context length takes everything before
                    // it, unshortened.
                    context_before = App.File_Contents_Verbatim.Substring(0, context_before_loc);
                }


                int hit_ends_at = context_before_loc + old_last_lenght;
                // The context after is up to context-length characters past the end of the hit, or
                // the rest of the text when fewer remain. A hit ending at 980 in 1,000 characters,
                // with a context of 100, takes the last 20.
                if ((hit_ends_at + App.hit_context_lenght) >= text_global.Length)//We are also off to the right
                {
                    context_after = App.File_Contents_Verbatim.Substring(hit_ends_at, text_global.Length - hit_ends_at);
                }
                else
                {
                    context_after = App.File_Contents_Verbatim.Substring(hit_ends_at, App.hit_context_lenght);
                }



                //-------------
                context_before = context_before.Replace('\n', ' ').Replace('\r', ' ');



                //-------------
                context_after = context_after.Replace('\n', ' ').Replace('\r', ' ');




                //Limit Blanks
                string search_temp_string = "";
                // Collapses each run of spaces to one, so "a   b" becomes "a b". The counter
                // resets on any other character.
                int double_space_checker = 0;

                int set_lenght = context_before.Length;


                for (int i = 0; i < set_lenght; i = i + 1)
                {
                    if (context_before.Substring(i, 1) == " ")//If its a blank
                    {
                        double_space_checker = double_space_checker + 1;
                        if (double_space_checker < 2)
                        {
                            search_temp_string = search_temp_string + context_before.Substring(i, 1);
                        }
                    }
                    else//normal
                    {
                        double_space_checker = 0;
                        search_temp_string = search_temp_string + context_before.Substring(i, 1);
                    }

                }

                context_before = search_temp_string;



                //Limit Blanks
                search_temp_string = "";
                double_space_checker = 0;


                set_lenght = context_after.Length;


                // Same collapse for the text after the hit.
                for (int i = 0; i < set_lenght; i = i + 1)
                {
                    if (context_after.Substring(i, 1) == " ")//If its a blank
                    {
                        double_space_checker = double_space_checker + 1;
                        if (double_space_checker < 2)
                        {
                            search_temp_string = search_temp_string + context_after.Substring(i, 1);
                        }
                    }
                    else//normal
                    {
                        double_space_checker = 0;
                        search_temp_string = search_temp_string + context_after.Substring(i, 1);
                    }

                }

                context_after = search_temp_string;



                App.text_global_for_Search = text_global;


                return true;

            };


            //--------------
            string file_name_only = stripped_description(filePath);

            // The name is lowercased for matching unless the search is case-sensitive, but the
            // original-case name is the one split for display.
            string file_name_to_search = file_name_only;


            if (!App.Cbox4_Status)//Not case sensitive
            {
                file_name_to_search = file_name_only.ToLower();
            }



            // The name is searched only when the contents had no hit and the option is on.
            if (App.Cbox18_Status)
            {//Search the file name and return early. We do not search the file contents

                if (Susie.Search_a_File(file_name_to_search, 0))
                {
                    hit_just_found_in_file_name = true;//Global

                    format_file_name_hit_string(file_name_only);

                    return true;
                }
                else
                {
                    return false;
                }



            }


            return false;


        }//End Search_A_File
        //~~~~~~~~~~~~~~~~~~~
        //****************




        //Begin format_file_name_hit_string
        private void format_file_name_hit_string(string file_desc)
        {


            // Splits the name around the match, choosing the term as Search_A_File does.
            // "report_apple.txt" with a hit at 7 of length 5 gives "report_", "apple" and ".txt".
            int sel_one_hit_loc;

            int sel_one_hit_length;

            //--------------------

            if (App.or_relationship)
            {
                sel_one_hit_loc = App.last_loc;
                sel_one_hit_length = App.last_lenght;
            }
            else
            {
                sel_one_hit_loc = App.t1_last_loc;
                sel_one_hit_length = App.t1_last_lenght;

                if (App.t1_is_neg)
                {
                    sel_one_hit_loc = App.t2_last_loc;
                    sel_one_hit_length = App.t2_last_lenght;
                }

                if (App.t2_is_neg)
                {
                    sel_one_hit_loc = App.t1_last_loc;
                    sel_one_hit_length = App.t1_last_lenght;
                }
            }

            fname_context_before = file_desc.Substring(0, sel_one_hit_loc);
            fname_hit_string = file_desc.Substring(sel_one_hit_loc, sel_one_hit_length);


            int hit_ends_at = sel_one_hit_loc + sel_one_hit_length;
            int remaining_lenght = file_desc.Length - hit_ends_at;

            fname_context_after = file_desc.Substring(hit_ends_at, remaining_lenght);


        }
        //End format_file_name_hit_string




        //Begin Unformat
        private void unformat(string file_extension, string filePath)
        {


            if (App.Trace_Functions)
            {
                release_trace("unformat");
            }

            // Cleared for each file, so only a failure while converting this file can make
            // Search_A_File skip it.
            conversion_was_unsuccessful = false;

            // The extension is matched in lowercase. Unlisted extensions fall through with
            // text_global untouched.
            switch (file_extension.ToLower())
            {
                case "docx":
                    unformat_docx(filePath);
                    break;
                case "xlsx":
                    unformat_xlsx(filePath);
                    break;
                case "html":
                    // The docx, xlsx, pdf, doc, ppt, pptx and archive helpers empty text_global
                    // themselves. The inline html, htm, rtf and txt cases assign it only on
                    // success, and a failure is known only through the flag dump_to_bad_files
                    // sets.
                    try
                    {
                        text_global = File.ReadAllText(filePath);
                        text_global = Dravitia.TextConverter.Html.HtmlToText.ConvertHtmlToPlaintext(text_global, true);
                    }
                    catch
                    {
                        dump_to_bad_files(filePath);
                    }
                    
                    break;
                case "htm":
                    try
                    {
                        text_global = File.ReadAllText(filePath);
                        text_global = Dravitia.TextConverter.Html.HtmlToText.ConvertHtmlToPlaintext(text_global, true);
                    }
                    catch
                    {
                        dump_to_bad_files(filePath);
                    }

                    break;
                case "rtf":
                    try
                    {
                        text_global = File.ReadAllText(filePath);
                        text_global = Dravitia.TextConverter.Rtf.RtfToText.ConvertRtfToText(text_global);
                    }
                    catch 
                    {
                        dump_to_bad_files(filePath);
                    }
                    break;
                case "pdf":
                    unformat_pdf(filePath);
                    break;
                // Any exception from unzipping is recorded here as a bad file; unzip_EPUB2 also
                // catches its own.
                case "epub":
                    try
                    {
                        unzip_EPUB2(filePath);
                    }
                    catch
                    {
                        dump_to_bad_files(filePath);
                    }
                    break;
                case "odt":
                    unzip_ODT(filePath);
                    break;
                case "ods":
                    unzip_ODS(filePath);
                    break;
                case "pptx":
                    unformat_pptx(filePath);
                    break;
                case "ppt":
                    unformat_ppt(filePath);
                    break;
                case "doc":
                    unformat_doc(filePath);
                    break;
                // unformat_xls opens the file outside its own try, so a failure to open it lands
                // in this catch.
                case "xls":
                    try
                    {
                        text_global = unformat_xls(filePath);
                    }
                    catch
                    {
                        dump_to_bad_files(filePath);
                    }
                    break;
                case "txt":
                    try
                    {
                        text_global = File.ReadAllText(filePath);
                    }
                    catch
                    {
                        dump_to_bad_files(filePath);
                    }
                    break;
            }


            return;

        }     
        //~~~~~~~~~~~~~~~~~~~
        //End Unformat




        //New Begin
        private string unformat_xls(string fileName)
        {

            if (App.Trace_Functions)
            {
                release_trace("unformat_xls");
            }

            string temp_text = "";

            // Reads a legacy binary workbook into a DataSet with no header row and untyped
            // columns, then joins every cell of every sheet, each followed by a space. A row
            // holding "Name" and 42 adds "Name 42 ".
            DataSet result;
            using FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read);

                try
                {
                    var reader = ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(stream);
                    // The sheet count is read from the reader before AsDataSet and used to index
                    // result.Tables.
                    var tableCount = reader.ResultsCount;
                    var excelRowCount = reader.RowCount;

                    using (reader)
                    {
                        result = reader.AsDataSet(new ExcelDataSetConfiguration()
                        {
                            UseColumnDataType = false, // For when reading XLS files
                            ConfigureDataTable = tableReader => new ExcelDataTableConfiguration()
                            {
                                UseHeaderRow = false
                            }
                        });
                    }//End using ExcelReaderFactory



                        for (int j = 0; j < tableCount; j++)
                        {
                            var table = result.Tables[j];
                            var data = table.CreateDataReader();


                            while (data.Read())
                            {
                                var fieldCount = data.FieldCount;

                                for (int i = 0; i < fieldCount; i++)
                                {
                                    // A cell whose value throws while being turned into text is
                                    // skipped.
                                    try
                                    {
                                        temp_text = temp_text + data.GetValue(i).ToString() + " ";
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                            }

                        }//End j of tableCount

                        reader.Close();
                        return temp_text;

                }
                catch (Exception e)
                {
                    // On failure the file is listed as bad and the text gathered so far is
                    // returned.
                    e.ToString();
                    dump_to_bad_files(fileName);
                    return temp_text;
                }

        }
        //end New




        //New Begin
        private void unformat_doc(string fileName)
        {

            text_global = "";

            if (App.Trace_Functions)
            {
                release_trace("unformat_doc");
            }

            try
            {
                // Loads a legacy Word file, moves text-box content into the main flow, and then
                // takes the whole document text.
                GemBox.Document.DocumentModel document
           = new GemBox.Document.DocumentModel();

                document = GemBox.Document.DocumentModel.Load(fileName, GemBox.Document.LoadOptions.DocDefault);

                // Text boxes are handled from last to first, so moving one leaves the positions of
                // those not yet handled unchanged.
                var textBoxes =
document.GetChildElements(true,
GemBox.Document.ElementType.TextBox).Reverse();


                foreach (GemBox.Document.TextBox textBox in textBoxes)
                {
                    var textBoxContentParagraph =
    textBox.Parent as GemBox.Document.Paragraph;

                    int textBoxContentIndex =
textBoxContentParagraph
.ParentCollection.IndexOf(textBoxContentParagraph) + 1;

                    // Each block is inserted at the same index just after the paragraph holding
                    // the box, in reverse. Blocks A, B and C go in as C, then B before it, then A,
                    // which leaves A, B, C in order.
                    foreach (GemBox.Document.Block block in textBox.Blocks.Reverse())
                        textBoxContentParagraph
                            .ParentCollection.Insert(textBoxContentIndex, block.Clone(true));


                    // The box content is then deleted so its text is not counted twice.
                    textBox.Content.Delete();
                }


                text_global = document.Content.ToString();
            }

            catch (Exception e)
            {
                e.ToString();
                dump_to_bad_files(fileName);
            }

        }
        //End New






        //New Begin
        private void unzip_ODT(string fileName)
        {

            if (App.Trace_Functions)
            {
                release_trace("unzip_ODT");
            }

            ODT_being_searched = fileName;


            // The cache is cleared first because ZipFile.ExtractToDirectory throws when a target
            // file already exists; the hits CSV survives through dont_delete_the_cache_CSV_file.
            clear_cache_directory();


            text_global = "";


            try
            {
                System.IO.Compression.ZipFile.ExtractToDirectory(fileName, cacheDir);

                string[] loose_files = Directory.GetFiles(cacheDir);

                string[] directories = Directory.GetDirectories(cacheDir);

                // Only files at the archive root and one folder deep are read, and
                // extract_text_from_one_html ignores everything except html, xhtml and xml.
                foreach (string dropped_file in loose_files)
                {
                    extract_text_from_one_html(dropped_file);
                }

                foreach (string directory_name in directories)
                {
                    string[] loose_files2 = Directory.GetFiles(directory_name);

                    foreach (string dropped_file in loose_files2)
                    {
                        extract_text_from_one_html(dropped_file);
                    }
                }


            }
            catch (Exception ee)
            {
                ee.ToString();
                dump_to_bad_files(ODT_being_searched);

            }

            // Cleared again afterwards so the next archive extracts into an empty folder.
            clear_cache_directory();

        }




        //New Begin
        private void unzip_ODS(string fileName)
        {

            if (App.Trace_Functions)
            {
                release_trace("unzip_ODS");
            }

            ODT_being_searched = fileName;
            unzipped_file = fileName;

            clear_cache_directory();


            text_global = "";

            if (App.Trace_Functions)
            {
                release_trace("unzip_ODS");
            }

            try
            {
                System.IO.Compression.ZipFile.ExtractToDirectory(fileName, cacheDir);

                string[] loose_files = Directory.GetFiles(cacheDir);

                string[] directories = Directory.GetDirectories(cacheDir);

                foreach (string dropped_file in loose_files)
                {
                    // Only root-level files whose path contains content.xml are read; subfolders
                    // are ignored.
                    if (dropped_file.Contains("content.xml"))
                    {
                        extract_text_from_one_html(dropped_file);
                    }
                }
            }
            catch (Exception ee)
            {
                ee.ToString();
                dump_to_bad_files(ODT_being_searched);

            }



            clear_cache_directory();
        }





        //New Begin
        private void unzip_EPUB2(string fileName)
        {

            Epub_being_searched = fileName;

            if (App.Trace_Functions)
            {
                release_trace("unzip_EPUB2");
            }

            clear_cache_directory();


            text_global = "";


            try
            {
                // Same extraction as unzip_ODT: root files and first-level folders, with text
                // appended in listing order.
                System.IO.Compression.ZipFile.ExtractToDirectory(fileName, cacheDir);

                string[] loose_files = Directory.GetFiles(cacheDir);

                string[] directories = Directory.GetDirectories(cacheDir);

                foreach (string dropped_file in loose_files)
                {
                    extract_text_from_one_html(dropped_file);
                }

                foreach (string directory_name in directories)
                {
                    string[] loose_files2 = Directory.GetFiles(directory_name);

                    foreach (string dropped_file in loose_files2)
                    {
                        extract_text_from_one_html(dropped_file);
                    }
                }

            }
            catch (Exception ee)
            {
                ee.ToString();
                dump_to_bad_files(Epub_being_searched);

            }

            clear_cache_directory();

        }//End New






        //New Begin
        private void clear_cache_directory()
        {

            if (App.Trace_Functions)
            {
                release_trace("clear_cache_directory");
            }

            // Deletes every loose file in the cache, except the hits CSV while the keep flag is
            // on, and then deletes every subfolder recursively.
            string[] loose_files = Directory.GetFiles(cacheDir);

            string[] directories = Directory.GetDirectories(cacheDir);

            foreach (string dropped_file in loose_files)
            {
                // A file is deleted when the keep flag is off, or when it is any file other than
                // the CSV.
                if (!dont_delete_the_cache_CSV_file || dropped_file != csv_file_name) 
                File.Delete(dropped_file);
            }

            foreach (string directory_name in directories)
            {
                Directory.Delete(directory_name, true);//true ===> recursive
            }

        }





        //********
        //New Begin
        private void extract_text_from_one_html(string Cache_File)//One of the files in the cache to examine
        {
            string temp_text;
            string temp_text_appended;


            int last_dot = Cache_File.LastIndexOf(".");

            if (last_dot >= 0)
            {
                // The extension must be 3 to 5 characters long; for a.xhtml the dot sits 6
                // characters from the end. Only html, xhtml and xml files are then converted.
                if ((last_dot < (Cache_File.Length - 3)) && (last_dot >= (Cache_File.Length - 6))) //Pull html from xhtml, xml, etc.
                {
                    string file_extension = Cache_File.Substring(last_dot + 1, Cache_File.Length - (last_dot + 1));

                    if (file_extension.ToLower() == "html" || file_extension.ToLower() == "xhtml" || file_extension.ToLower() == "xml")
                    {
                        // Read errors propagate to the calling unzip method, whose catch lists the
                        // archive as bad. A conversion error is swallowed and that part adds
                        // nothing.
                        temp_text = File.ReadAllText(Cache_File);
                        try
                        {
                            temp_text_appended = Dravitia.TextConverter.Html.HtmlToText.ConvertHtmlToPlaintext(temp_text, true);
                            // Text is appended with no separator, so the last word of one part
                            // runs into the first word of the next.
                            text_global = text_global + temp_text_appended;
                            temp_text.Remove(0);
                            temp_text = "";
                        }

                        catch
                        {
                        }
                    }

                }

            }
        }
        //End New








        private string cleanup_a_string(string text)
        {//Removes stuff under 32 and over 126 like \t \n \r

            // Keeps only printable ASCII (32 to 126), so "a\tb" becomes "ab".
            int set_lenght = 0;

            set_lenght = text.Length;

            string temp_string_out = "";


            int benchmark = 0;

            int real_hits_count = 0;


            benchmark = 0;
            for (int i = 0; i < set_lenght; i = i + 1)
            {
                char cc = text[i];
                if (cc >= ' ' && cc <= '~')// Ascii 32 thru 126
                {
                    temp_string_out = temp_string_out + text.Substring(i, 1);
                    real_hits_count = real_hits_count + 1;
                }
            }




            return temp_string_out;

        }//============







        //New Begin
        private void unformat_ppt(string fileName)
        {

            if (App.Trace_Functions)
            {
                release_trace("unformat_ppt");
            }

            // Any failure empties the text and lists the file as bad.
            text_global = "";

            try
            {
                text_global = extract_all_PPT_text(fileName);
            }
            catch
            {
                text_global = "";
                    dump_to_bad_files(fileName);
            }

        }



        private string extract_all_PPT_text(string fileName)
        {

            if (App.Trace_Functions)
            {
                release_trace("extract_all_PPT_text");
            }

            using System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);


            long lenght;
            byte b1;
            byte b2;
            int byte_index;
            byte[] raw_data;

            using System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
            // Reads the whole file into memory; the cast to int limits this to lengths that fit in
            // an int.
            lenght = fs.Length;//'length of the file

            raw_data = br.ReadBytes((int)lenght);//'read all bytes

            System.Text.Encoding.UTF8.GetString(raw_data, 0,(int)lenght);

            int j;
            byte name_hex;

            string ppt_text = "";

            // Looks for a 0xA0 byte whose next byte is 15 and whose byte five places on is 0.
            // Stopping 8 bytes before the end keeps j + 5 and j + 6 inside the array.
            for (j = 0; j < lenght - 8; j++)
            {
                if (raw_data[j] == 0xA0)
                {

                    b1 = raw_data[j + 1];

                    name_hex = raw_data[j + 5];//0x00

                    if (b1 == 15 && name_hex == 0)//0f--> 15 This is a string
                    {
                        byte_index = j + 6;
                        b2 = raw_data[byte_index];//pick up the string

                        ppt_text = ppt_text + " ";

                        // From j + 6, every second byte is taken while it is printable ASCII, CR
                        // or LF, and CR and LF become spaces. Bytes H, 0, i, 0, 1 yield " Hi".
                        while (((b2 >= 32) && (b2 <= 126)) || (b2 == 13 || b2 == 10))// 'We read until a non-ascii char occurs
                        {




                            if ((b2 == 13) || (b2 == 10))
                            {
                                b2 = 32;
                            }


                            ppt_text = ppt_text + ((char)b2).ToString();

                            byte_index = byte_index + 2;
                            b2 = raw_data[byte_index];

                        }
                        // The scan resumes after the run just read.
                        j = byte_index;
                    }
                }

            }


            return ppt_text;

        }
        //End New


        



        //New Begin
        private void unformat_pptx(string fileName)
        {

            text_global = "";

            if (App.Trace_Functions)
            {
                release_trace("unformat_pptx");
            }

            try
            {

                using DocumentFormat.OpenXml.Packaging.PresentationDocument ppt = DocumentFormat.OpenXml.Packaging.PresentationDocument.Open(fileName, false);

                
                string[] Slides;
                int SlidesCount;//SlidesCount.... tells how many SLides we have in the file
                int k;//k..... is a couting variable for looping through each slide

                if (App.Trace_Functions)
                {
                    release_trace("CALLING--->RetrieveNumberOfSlides");
                }


                // The slide count comes from opening the file a second time; includeHidden true
                // counts every slide part.
                SlidesCount = RetrieveNumberOfSlides(fileName, true);//sets the vaule for slidesCount


                for (k = 0; k < SlidesCount; k++)// this loop then passes the Slides one by one to the function getText
                {
                    if (App.Trace_Functions)
                    {
                        release_trace("CALLING--->GetAllTextInSlide");
                    }


                    // Slides are fetched by their position in the slide id list.
                    Slides = GetAllTextInSlide(ppt, k);

                   
                    // Each slide adds a marker and then each paragraph after " >". A first slide
                    // with "Title" and "Body" adds "  Slide #1:  >Title >Body"; a slide without
                    // text adds only the marker.
                    text_global = text_global + "  Slide #" + (k + 1).ToString() + ": ";

                    if (Slides == null)
                    {
                        continue;
                    }

                    for (int i = 0; i < Slides.Length; i++)
                        //Picks up the whole line
                    {

                        text_global = text_global + " >" + Slides[i];

                    }


                }


            }

            catch
            {
                text_global = "";
                dump_to_bad_files(fileName);
            }


        }


        public static int RetrieveNumberOfSlides(string fileName, bool includeHidden = true)
        {

            // Returns 0 when the package has no presentation part. With includeHidden false,
            // slides whose Show attribute is present and false are left out.
            var slidesCount = 0;

            using (var presentationDocument = DocumentFormat.OpenXml.Packaging.
                PresentationDocument.Open(fileName, false))
            {
                var presentationPart = presentationDocument.PresentationPart;
                if (presentationPart != null)
                {
                    if (includeHidden)
                    {
                        slidesCount = presentationPart.SlideParts.Count();
                    }
                    else
                    {
                        slidesCount = presentationPart.SlideParts.Where(
                            (s) => (s.Slide != null) && ((s.Slide.Show == null) ||
                            ((s.Slide.Show.HasValue) && (s.Slide.Show.Value)))).Count();
                    }
                }
            }

            return slidesCount;
        }


        public static string[] GetAllTextInSlide(string presentationFile, int slideIndex)
        {
            // Opens the package read-only for this one lookup and disposes it afterwards.
            using (var presentationDocument = DocumentFormat.OpenXml.Packaging.PresentationDocument.Open(presentationFile, false))
            {
                return GetAllTextInSlide(presentationDocument, slideIndex);
            }
        }
        public static string[] GetAllTextInSlide(DocumentFormat.OpenXml.Packaging.PresentationDocument presentationDocument, int slideIndex)
        {
            // A null document or a negative index throws. An index past the slide list, or a
            // package without a slide list, returns null.
            if (presentationDocument == null)
            {
                throw new ArgumentNullException("presentationDocument");
            }
            if (slideIndex < 0)
            {
                throw new ArgumentOutOfRangeException("slideIndex");
            }

            // Get the presentation part of document
            var presentationPart = presentationDocument.PresentationPart;

            if (presentationPart != null && presentationPart.Presentation != null)
            {
                var presentation = presentationPart.Presentation;
                if (presentation.SlideIdList != null)
                {
                    var slideIds = presentation.SlideIdList.ChildElements;
                    if (slideIndex < slideIds.Count)
                    {

                        // The slide id's relationship id leads to the slide part.
                        var slidePartRelationshipId = (slideIds[slideIndex] as
                            DocumentFormat.OpenXml.Presentation.SlideId).RelationshipId;


                        return GetAllTextInSlide(presentationPart.GetPartById
                            (slidePartRelationshipId) as
                            DocumentFormat.OpenXml.Packaging.SlidePart);

                    }
                }
            }

            return null;
        }
        public static string[] GetAllTextInSlide(DocumentFormat.OpenXml.Packaging.SlidePart slidePart)
        {



            if (slidePart == null)
            {
                throw new ArgumentNullException("slidePart");
            }

            // Iterate through all the paragraphs in the slide
            var paragraphTextList = new System.Collections.Generic.LinkedList<string>();
            // Text runs inside each drawing paragraph are joined without separators. Empty
            // paragraphs are dropped, and a slide with no text returns null rather than an empty
            // array.
            if (slidePart.Slide != null)
            {
                foreach (var paragraph in slidePart.Slide.Descendants<
                    DocumentFormat.OpenXml.Drawing.Paragraph>())
                {
                    var paragraphSb = new System.Text.StringBuilder();

                    // Iterate through the lines of the paragraph
                    foreach (var text in paragraph.Descendants<
                        DocumentFormat.OpenXml.Drawing.Text>())
                    {
                        paragraphSb.Append(text.Text);
                    }

                    if (paragraphSb.Length > 0)
                    {
                        paragraphTextList.AddLast(paragraphSb.ToString());
                    }
                }
            }

            if (paragraphTextList.Count > 0)
            {
                return paragraphTextList.ToArray();
            }
            else
            {
                return null;
            }
        }
        //End New








        //Begin dump_to_bad_files
        private void dump_to_bad_files(string fileName)
        {

            if (App.Trace_Functions)
            {
                release_trace("dump_to_bad_files");
            }

            // Marks the current conversion as failed and records the path for the skipped-files
            // list.
            conversion_was_unsuccessful = true;

            Bad_FILES bf = new Bad_FILES();

            bf.Fname = fileName;

            App.Bad_Files_Info.Add(bf);


        }
        //End dump_to_bad_files
        //********************




        //***
        //Begin extract_ods_cell_text

        private string extract_ods_cell_text(string raw_cell)
        {

            // Returns the text between the first "<text:" tag's closing ">" and the next "</text".
            // For "<c><text:p>42</text:p></c>" this gives "42"; all three markers must be present.
            int loc1 = raw_cell.IndexOf("<text:");
            int loc2 = raw_cell.IndexOf(">", loc1 + 1) + 1;
            int loc3 = raw_cell.IndexOf("</text", loc2 + 1) - 1;

            return raw_cell.Substring(loc2, loc3 - loc2 + 1);

        }
        //End extract_ods_cell_text
        //************




        private async Task unformat_epubAsync(string fileName)
        {

            text_global = "";

            if (App.Trace_Functions)
            {
                release_trace("unformat_epubAsync");
            }

            // Copies the file into the cache under a fixed name, waits 100 ms and deletes the
            // copy. text_global stays empty, and a failed delete lists the file as bad.
            if (File.Exists(cache_copy))
            {
                File.Delete(cache_copy);
            }

            File.Copy(fileName, cache_copy, true);//second arg is overwrite flag


            await Task.Delay(100);//delay one tenth second




            try
            {
                File.Delete(cache_copy);
            }



            catch
            {
                dump_to_bad_files(fileName);
            }



        }


        //Begin unformat_pdf
        private void unformat_pdf(string fileName)
        {

            text_global = "";

            if (App.Trace_Functions)
            {
                release_trace("unformat_pdf");
            }

            try
            {

          // The first pass converts the whole file at once. If the first 100 characters are mostly
          // line breaks, the text is extracted again page by page and cut down to printable ASCII.
          text_global = PdfSharpTextExtractor.Extractor.PdfToText(fileName);

          if(there_are_too_many_newlines(text_global))
                {
                    text_global = "";
                    var doc = PdfSharp.Pdf.IO.PdfReader.Open(fileName, PdfSharp.Pdf.IO.PdfDocumentOpenMode.ReadOnly);


                    var sb = new System.Text.StringBuilder();
                    // Page texts are gathered in one StringBuilder before being added.
                    using (var e = new PdfSharpTextExtractor.Extractor(doc))
                    {
                        foreach (var page in doc.Pages)
                            e.ExtractText(page, sb);
                        text_global = text_global + sb.ToString();
                    }
                    // Removes the line breaks that caused the second pass.
                    text_global = strip_newlines(text_global);
                }




            }

            catch (Exception e)
            {
                e.ToString();
                dump_to_bad_files(fileName);
            }


        }//End unformat_pdf

        //Begin there_are_too_many_newlines
        private bool there_are_too_many_newlines(string string_in)
        {
            int length_to_examine = string_in.Length;

            // Looks at no more than the first 100 characters.
            if(length_to_examine > 100) { length_to_examine = 100; }


            double newline_count = 0;
            double real_hits_count = 0;
            for (int i = 0; i < length_to_examine; i = i + 1)
            {
                char cc = string_in[i];
                // Newlines and NUL characters are counted against printable ASCII characters.
                if (cc == '\n' || cc == '\0') newline_count++;
                if (cc >= ' ' && cc <= '~') real_hits_count++;  //32 and 126
            }
                                                             
            // 30 breaks against 60 printable characters gives 0.5, above 0.35, so true; 20 against
            // 70 gives about 0.29, so false. With doubles, breaks with no printable characters
            // give infinity (true), and an empty string gives 0/0, which compares false.
            if((newline_count / real_hits_count) > 0.35)
            {
                return true;
            }

            return false;
        }

        //Begin strip_newlines
        private string strip_newlines(string string_in)
        {

            string temp_string = "";
            int string_in_length = string_in.Length;
            // Drops every character outside printable ASCII without putting a space in its place,
            // so "line1\nline2" becomes "line1line2".
            for (int i = 0; i < string_in_length; i = i + 1)
            {
                char cff = string_in[i];
                if (cff >= ' ' && cff <= '~') temp_string = temp_string + cff;  //32 and 126
            }


            return temp_string;
        }
        //End strip_newlines


        //Begin unformat_docx
        private void unformat_docx(string fileName)
        {

            text_global = "";

            if (App.Trace_Functions)
            {
                release_trace("unformat_docx");
            }

            try
            {
                // Opened read-only. InnerText of the main document part joins the body text with
                // no separators between paragraphs, so "Hello" and "World" become "HelloWorld";
                // headers and other parts are not read.
                using (DocumentFormat.OpenXml.Packaging.WordprocessingDocument doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(fileName, false))
                {
                    text_global = doc.MainDocumentPart.Document.InnerText;
                }


            }

            catch
            {
                dump_to_bad_files(fileName);
            }




        }
        //End unformat_docx







        //Begin unformat_xlsx
        private void unformat_xlsx(string fileName)
        {

            text_global = "";

            if (App.Trace_Functions)
            {
                release_trace("unformat_xlsx");
            }

            try
            {
                using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument doc = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(fileName, false))
                {
                    // Streams each worksheet with OpenXmlReader and appends each cell's text with
                    // no separator, so 12 followed by "Apple" gives "12Apple".
                    DocumentFormat.OpenXml.Packaging.WorkbookPart wbPart = doc.WorkbookPart;

                    foreach (DocumentFormat.OpenXml.Packaging.WorksheetPart wsPart in wbPart.WorksheetParts)
                    {

                        DocumentFormat.OpenXml.OpenXmlReader reader = DocumentFormat.OpenXml.OpenXmlReader.Create(wsPart);
                        while (reader.Read())
                        {

                            if (reader.ElementType == typeof(DocumentFormat.OpenXml.Spreadsheet.Cell))
                            {

                                DocumentFormat.OpenXml.Spreadsheet.Cell c = (DocumentFormat.OpenXml.Spreadsheet.Cell)reader.LoadCurrentElement();


                                string cellValue;

                                // Shared-string cells hold an index into the workbook's shared
                                // string table; a value of 3 selects the fourth item.
                                if (c.DataType != null && c.DataType == DocumentFormat.OpenXml.Spreadsheet.CellValues.SharedString)
                                {

                                    cellValue = wbPart.SharedStringTablePart.SharedStringTable.Elements<DocumentFormat.OpenXml.Spreadsheet.SharedStringItem>().ElementAt(int.Parse(c.CellValue.InnerText)).Text.Text;
                                    text_global += cellValue;

                                }
                                else
                                {
                                    // Other typed cells add their stored value.
                                    if (c.DataType != null)
                                    {
                                        cellValue = c.CellValue.InnerText;
                                        text_global += cellValue;
                                    }



                                    // Untyped cells add all their inner text, which includes a
                                    // formula's text as well as its value.
                                    if (c.DataType == null)
                                    {
                                        cellValue = c.InnerText;
                                        text_global += cellValue;
                                    }

                                }

                            }


                        }//End While

                    }//End For Each

                }//End using
            }//End Try



            catch
            {
                dump_to_bad_files(fileName);
            }

        }//End unformat_xlsx
        //~~~~~~~~~~~~~~~~~~~



            //Begin pretify_the_whole_doc
            private string prettify_the_whole_doc(string text, string fileName, int Hitloc)
            {//Removes stuff under 32 and over 126 like \t \n \r

                // Same filter as cleanup_a_string, keeping printable ASCII only; it also resets
                // invalid_hit.
                int set_lenght = 0;

                set_lenght = text.Length;

                string temp_string_out = "";


                int real_hits_count = 0;

	
		if (App.Trace_Functions)
		{
		    release_trace("prettify_the_whole_doc");
		}

                invalid_hit = false;

                for (int i = 0; i < set_lenght; i = i + 1)
                {
                    char cc = text[i];
                    if (cc >= ' ' && cc <= '~')// Ascii 32 thru 126
                    {
                        temp_string_out = temp_string_out + text[i];
                    real_hits_count = real_hits_count + 1;
                    }
                }




                return temp_string_out;

            }//End pretify_the_whole_doc


            //Begin Reverse string
            public static string Reverse(string source)
            {

                // Reverses character order: "abc" gives "cba".
                char[] chars = source.ToCharArray();
                Array.Reverse(chars);
                return new string(chars);
            }
            //End Reverse string



            //Begin Override
            protected override bool OnBackButtonPressed()
            {

                if (App.Trace_Functions)
                {
                    release_trace("OnBackButtonPressed");
                }

                // Returning true tells Xamarin.Forms the press was handled, so the hardware back
                // button does not leave this page.
                base.OnBackButtonPressed();

                return true;

            }
            //End Override
            //*************

            //Begin Override
            protected override void OnDisappearing()
            {

                if (App.Trace_Functions)
                {
                    release_trace("OnDisappearing");
                }


                // Sets the App flag every time this page disappears.
                App.ItemsPage_Is_Currently_Running = true;

            }
            //End Override
        }//End partial class
    }//End Namespace
