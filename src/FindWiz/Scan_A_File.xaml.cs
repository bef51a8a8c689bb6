/*
 * Shows one scanned file as a grid of text rows, each a window of up to grid_row_size characters
 * around a search hit, with the loaded hits highlighted and one hit marked as current. A looper
 * runs the shared Universal_Searcher over App.File_Contents_For_Scanning, and each hit goes
 * through load_A_Hit_to_the_Grid, which either adds it to a row already on screen or builds a new
 * row, recording it in Hits_in_current_file. Navigation (next, previous, row tap, go-to number,
 * touching the orange bar) moves Current_Hit_Number_Global through that list and redraws rows with
 * Erase_Previous_Row_Highlight and format_a_row. An optional AD-HOC term can be searched alongside
 * the original terms; the searcher works on live App fields, so the code keeps OS_ and AH_ copies
 * and restores the right set before each search. restart_for_AD_HOC is the entry point that resets
 * state, picks original-only or interleaved loading and rewrites the headings.
 */
using System;
using System.IO;
using Xamarin.Forms;
using System.Collections;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Reflection;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;

namespace FindWiz
{
    #pragma warning disable CA1416 // Validate platform compatibility
    #pragma warning restore CA1416 // Validate platform compatibility
    public partial class Scan_A_File : ContentPage
    {

        /// <summary>
        /// File index just past the chunk last read by Get_next_chunk_of_text; format_a_row sets it
        /// to the row window start, and after the read uses it minus one as the row's inclusive end
        /// index.
        /// </summary>
        int idx_global;
        /// <summary>
        /// Number of grid rows built so far and the row number the next new row gets. Labels are
        /// added to Text_grid in this order, so a child's position equals its row number.
        /// </summary>
        int Row_count;
        /// <summary>
        /// Length of App.File_Contents_For_Scanning; Get_next_chunk_of_text uses it to shorten the
        /// last chunk of the file.
        /// </summary>
        int cLen_global;
        /// <summary>
        /// File index of the hit being loaded, copied from App.last_loc after a search; a new row's
        /// window starts 500 characters before it.
        /// </summary>
        int loc_global;
        int Last_loc_global;
        /// <summary>
        /// Hit_Number given to the newest hit. Starting at -1 makes the first hit 0, so Hit_Number
        /// equals the hit's position in Hits_in_current_file, which Locate_Next_Hit and
        /// Locate_Previous_Hit index by.
        /// </summary>
        int highest_hit_number;
        /// <summary>
        /// Where the next forward search starts. format_a_row sets it to 0 when the hit just shown
        /// is the last expected one, which the loopers treat as the wrap point.
        /// </summary>
        int next_search_start_index;
        /// <summary>
        /// Maximum number of file characters read into one row.
        /// </summary>
        int grid_row_size;
        string AD_HOC_Old_Term;
        /// <summary>
        /// Height given to each new grid row definition.
        /// </summary>
        int box_height;
        /// <summary>
        /// Row picked for redrawing by This_Hit_Is_in_an_existing_row or the Locate methods; the
        /// start and end fields below are the file indexes of that row's text, the end inclusive.
        /// </summary>
        int existing_row_global;
        int existing_row_start_index;
        int existing_row_end_index;
        bool is_already_displayed;
        bool no_hit_found_for_ADHOC_search;
        /// <summary>
        /// Zero-based number of the current hit; headings show it plus one. Navigation sets it one
        /// past a target and steps back with Locate_Previous_Hit to select the target.
        /// </summary>
        int Current_Hit_Number_Global;
        /// <summary>
        /// Chooses format_a_row's branch: true redraws the existing row in existing_row_global,
        /// false builds a new row for the hit.
        /// </summary>
        bool exists_in_an_existing_row;
        /// <summary>
        /// Hits_Sequence records in the order they were created, one per loaded hit, each holding
        /// its row, its file and row offsets, its length and whether it is an AD-HOC hit.
        /// </summary>
        ArrayList Hits_in_current_file = new ArrayList();
        double current_hit_start_text;
        int pos_offset;
        int last_row_formatted;
        /// <summary>
        /// Running total of row text lengths, padding included; each new hit records the total
        /// before its row as Row_Cumulative_Text_Start.
        /// </summary>
        int cummulative_text_loaded_to_the_grid;
        /// <summary>
        /// Set to true only while Find_Previous_Hit runs.
        /// </summary>
        bool going_backwards;
        /// <summary>
        /// Surface and canvas captured from the latest paint event; being static, they are shared
        /// by every instance of the page.
        /// </summary>
        static SKSurface Vertical_Slider_surface;
        static SKCanvas Vertical_Slider_Canvas;

        protected SKCanvasView baseCanvasView;
        protected TouchPoint[] touchPoints;
        int canvas_width;
        int slider_height;
        /// <summary>
        /// Replaced by the canvas size on each paint; the 512 by 256 starting value holds only
        /// until the first paint.
        /// </summary>
        static SKImageInfo Vertical_Slider_info = new SKImageInfo(512, 256);
        static double screen_width;
        /// <summary>
        /// Set by format_a_row for the current hit; the handlers read Scroll_To_Row_Global and
        /// Scroll_To_Start after formatting to scroll that row to its start or end.
        /// </summary>
        int Scroll_To_Row_Global;
        bool Scroll_To_Start;
        /// <summary>
        /// Hand image position on the orange bar in canvas pixels; Slider_y is clamped when
        /// painted.
        /// </summary>
        int Slider_x;
        int Slider_y;
        /// <summary>
        /// Resized hand bitmap kept between paints; each paint disposes the previous one before
        /// making a new one.
        /// </summary>
        static SKBitmap resizedBitmap_slider;
        bool Skia_Initialized;
        /// <summary>
        /// wrap_forward is set when the last expected hit is loaded and ends the looper loops;
        /// wrap_backward is set when hit 0 is drawn as current and cleared after each navigation.
        /// </summary>
        bool wrap_forward;
        bool wrap_backward;
        SKPaintSurfaceEventArgs args_save ;
        /// <summary>
        /// True while a looper builds the grid; only then does loading the last expected hit record
        /// App.LAST_last_loc and App.LAST_Hit_Number.
        /// </summary>
        bool looper_cycling;
        /// <summary>
        /// Set by Goto_Hit_Number_Changed when the entry holds a number from 1 to
        /// Number_Of_Hits_In_This_File, read by Go_To_A_Hit_Number.
        /// </summary>
        bool valid_goto_number_entered;
        int valid_goto_number;
        /// <summary>
        /// Expected hit total used for the "Hit X of N" heading, wrap detection and slider math. It
        /// starts from App.Number_Of_Hits_In_This_File, grows by the AD-HOC count in ad_hoc_resume
        /// and is capped at App.Max_Hits_In_A_File.
        /// </summary>
        int Number_Of_Hits_In_This_File;
        /// <summary>
        /// In interleaved loading, true when the original terms are searched next; a hit loaded
        /// while it is false is marked as an AD-HOC hit.
        /// </summary>
        bool OS_Turn;
        string Terms_Heading;
        /// <summary>
        /// Navigation filter: 1 shows both kinds of hit, 2 skips AD-HOC hits, 3 skips original
        /// hits. The filter is checked only in AD-HOC mode.
        /// </summary>
        int navigate_toggle_status;
        /// <summary>
        /// Set by the Locate methods: false when the filter rejected the hit they looked at, which
        /// makes the next and previous handlers keep stepping.
        /// </summary>
        bool hit_found;
        /// <summary>
        /// Thirty blanks appended to each row's text, giving the row 30 characters of slack past
        /// the file slice it shows.
        /// </summary>
        string B30blanks;


        /// <summary>
        /// Sets defaults, creates the controls, then calls restart_for_AD_HOC with AD-HOC mode off
        /// to load the original hits. restart_for_AD_HOC runs initialise_Globals, which overwrites
        /// several of these defaults, so box_height ends at 500, not 480.
        /// </summary>
        public Scan_A_File()
        {
            // Read before InitializeComponent, so App.File_Contents_For_Scanning must already hold
            // the file text when the page is created.
            cLen_global = App.File_Contents_For_Scanning.Length;
            highest_hit_number = -1;
            grid_row_size = 1000;
            AD_HOC_Old_Term = "";
            box_height = 480;
            Hits_in_current_file = new ArrayList();
            pos_offset = 200;
            Slider_x = 1;
            OS_Turn = true;
            Terms_Heading = "";
            navigate_toggle_status = 1;
            B30blanks = "                              ";

            // InitializeComponent creates the page's controls, so it must run before Exit_Hint,
            // Search_Term or any other control is touched.
            InitializeComponent();

            Exit_Hint.Text = "Use ⊲ Key To Exit";

            // With AD-HOC mode off and the term blank, restart_for_AD_HOC takes the original-term
            // path; it puts App.Last_ADHOC_Search into the entry, which the two lines after the
            // call clear again.
            App.AD_HOC_Mode = false;
            App.AD_HOC_Search_Term = "";
            restart_for_AD_HOC();

            App.AD_HOC_Search_Term = "";
            Search_Term.Text = "";

            BackgroundColor = App.User_Picked_Background;



        }

        /// <summary>
        /// Counts AD-HOC hits by calling Search_a_File with term 1 from idx and restarting just
        /// past each hit at App.last_loc + App.last_lenght. Counting stops when nothing more is
        /// found, when idx passes the text length, or when AD-HOC plus original hits reach
        /// App.Max_Hits_In_A_File; e.g. with a maximum of 1000 and 990 original hits, at most 10
        /// AD-HOC hits are counted. The result is left in App.Number_Of_Hits_In_This_File_AD_HOC.
        /// </summary>
        private void Count_The_Hits_AD_HOC(string text_global_in)
        {
            bool look = true;
            App.Number_Of_Hits_In_This_File_AD_HOC = 0;

            int max_hits = App.Max_Hits_In_A_File;
            int idx = 0;
            int clen;
            clen = text_global_in.Length;
            // Each tab, newline or return becomes one space, so the length is unchanged and clen
            // stays valid; row chunks get the same replacement in Get_next_chunk_of_text.
            text_global_in = System.Text.RegularExpressions.Regex.Replace(text_global_in, @"\t|\n|\r", " ");

            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Count_The_Hits_AD_HOC\n"); }

            Universal_Searcher us = new Universal_Searcher();



            // Tells the searcher it is called from this page and to use term 1;
            // search_called_from_scan_a_file is cleared again after the loop.
            App.search_called_from_scan_a_file = true;
            App.scan_a_file_term_to_use = 1;

            while (look)
            {
                if (us.Search_a_File(text_global_in, idx))
                {
                    App.Number_Of_Hits_In_This_File_AD_HOC++;

                    // Restarting at the hit's end skips overlapping matches: a hit of length 4 at
                    // 10 makes the next search start at 14.
                    idx = App.last_loc + App.last_lenght;
                    if ((App.Number_Of_Hits_In_This_File_AD_HOC + App.Number_Of_Hits_In_This_File_OS) >= max_hits)
                    {
                        look = false;
                    }
                    if (idx > clen)
                    {
                        look = false;
                    }
                }
                else
                {
                    look = false;
                }

            }

            App.search_called_from_scan_a_file = false;

        }

        /// <summary>
        /// Copies the saved AD-HOC (AH_) set back into the live App search fields that
        /// Universal_Searcher reads and updates. It must run before each AD-HOC search, because an
        /// original-term search in between overwrites the same live fields.
        /// </summary>
        private void Restore_AH_Search_Terms()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Restore_AH_Search_Terms\n"); }

            App.last_loc = App.AH_last_loc;
            App.last_lenght = App.AH_last_lenght;
            App.LAST_last_loc = App.AH_LAST_last_loc;
            App.LAST_Hit_Number = App.AH_LAST_Hit_Number;

            App.Search_Term1_Normalized = App.AH_Search_Term1_Normalized;
            App.Search_Term1 = App.AH_Search_Term1;
            App.t1_is_a_phrase = App.AH_t1_is_a_phrase;
            App.t1_is_neg = App.AH_t1_is_neg;
            App.t1_HEX_SUBS = App.AH_t1_HEX_SUBS;
            App.t1_last_loc = App.AH_t1_last_loc;
            App.t1_last_lenght = App.AH_t1_last_lenght;

            App.Search_Term2 = App.AH_Search_Term2;
            App.t2_is_a_phrase = App.AH_t2_is_a_phrase;
            App.t2_is_neg = App.AH_t2_is_neg;
            App.t2_HEX_SUBS = App.AH_t2_HEX_SUBS;
            App.t2_last_loc = App.AH_t2_last_loc;
            App.t2_last_lenght = App.AH_t2_last_lenght;
            App.t2_Used = App.AH_t2_Used;

            App.last_term_used = App.AH_last_term_used;  // just in case

        }

        /// <summary>
        /// Snapshots the live search fields into the AH_ set; ad_hoc_resume calls it right after
        /// counting, when the live fields hold the parsed AD-HOC term.
        /// </summary>
        private void save_AH_Search_Terms()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: save_AH_Search_Terms\n"); }

            App.AH_last_loc = App.last_loc;
            App.AH_last_lenght = App.last_lenght;
            App.AH_LAST_last_loc = App.LAST_last_loc;
            App.AH_LAST_Hit_Number = App.LAST_Hit_Number;

            App.AH_last_loc = App.last_loc;
            App.AH_Search_Term1_Normalized = App.Search_Term1_Normalized;
            App.AH_Search_Term1 = App.Search_Term1;
            App.AH_t1_is_a_phrase = App.t1_is_a_phrase;
            App.AH_t1_is_neg = App.t1_is_neg;
            App.AH_t1_HEX_SUBS = App.t1_HEX_SUBS;
            App.AH_t1_last_loc = App.t1_last_loc;
            App.AH_t1_last_lenght = App.t1_last_lenght;

            App.AH_Search_Term2 = App.Search_Term2;
            App.AH_t2_is_a_phrase = App.t2_is_a_phrase;
            App.AH_t2_is_neg = App.t2_is_neg;
            App.AH_t2_HEX_SUBS = App.t2_HEX_SUBS;
            App.AH_t2_last_loc = App.t2_last_loc;
            App.AH_t2_last_lenght = App.t2_last_lenght;
            App.AH_t2_Used = App.t2_Used;

            App.AH_last_term_used = App.last_term_used;  // just in case

        }

        /// <summary>
        /// Snapshots the live original-term state into the OS_ set. Start_AD_HOC_Search calls it
        /// before any AD-HOC term is parsed, and the restores on exit, cancel and back depend on
        /// this snapshot.
        /// </summary>
        private void save_OS_Search_Terms()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: save_OS_Search_Terms\n"); }

            App.OS_last_loc = App.last_loc;
            App.OS_last_lenght = App.last_lenght;
            App.OS_LAST_last_loc = App.LAST_last_loc;
            App.OS_LAST_Hit_Number = App.LAST_Hit_Number;

            App.OS_Search_Term1_Normalized = App.Search_Term1_Normalized;
            App.OS_Search_Term1 = App.Search_Term1;
            App.OS_t1_is_a_phrase = App.t1_is_a_phrase;
            App.OS_t1_is_neg = App.t1_is_neg;
            App.OS_t1_HEX_SUBS = App.t1_HEX_SUBS;
            App.OS_t1_last_loc = App.t1_last_loc;
            App.OS_t1_last_lenght = App.t1_last_lenght;

            App.OS_Search_Term2_Normalized = App.Search_Term2_Normalized;
            App.OS_Search_Term2 = App.Search_Term2;
            App.OS_t2_is_a_phrase = App.t2_is_a_phrase;
            App.OS_t2_is_neg = App.t2_is_neg;
            App.OS_t2_HEX_SUBS = App.t2_HEX_SUBS;
            App.OS_t2_last_loc = App.t2_last_loc;
            App.OS_t2_last_lenght = App.t2_last_lenght;
            App.OS_t2_Used = App.t2_Used;

            App.OS_last_term_used = App.last_term_used;
        }

        /// <summary>
        /// Puts the saved original-term state back into the live App fields: term texts, phrase,
        /// negation and hex-substitution flags, and last match positions, so later searches and
        /// headings use the original terms again.
        /// </summary>
        private void Restore_OS_Search_Terms()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Restore_OS_Search_Terms\n"); }

            App.last_loc = App.OS_last_loc;
            App.last_lenght = App.OS_last_lenght;
            App.LAST_last_loc = App.OS_LAST_last_loc;
            App.LAST_Hit_Number = App.OS_LAST_Hit_Number;

            App.Search_Term1_Normalized = App.OS_Search_Term1_Normalized;
            App.Search_Term1 = App.OS_Search_Term1;
            App.t1_is_a_phrase = App.OS_t1_is_a_phrase;
            App.t1_is_neg = App.OS_t1_is_neg;
            App.t1_HEX_SUBS = App.OS_t1_HEX_SUBS;
            App.t1_last_loc = App.OS_t1_last_loc;
            App.t1_last_lenght = App.OS_t1_last_lenght;

            App.Search_Term2_Normalized = App.OS_Search_Term2_Normalized;
            App.Search_Term2 = App.OS_Search_Term2;
            App.t2_is_a_phrase = App.OS_t2_is_a_phrase;
            App.t2_is_neg = App.OS_t2_is_neg;
            App.t2_HEX_SUBS = App.OS_t2_HEX_SUBS;
            App.t2_last_loc = App.OS_t2_last_loc;
            App.t2_last_lenght = App.OS_t2_last_lenght;
            App.t2_Used = App.OS_t2_Used;

            App.last_term_used = App.OS_last_term_used;

        }

        /// <summary>
        /// Shows the hit at App.last_loc: This_Hit_Is_in_an_existing_row decides whether the hit
        /// already has a row or fits inside one, then format_a_row redraws that row or builds a new
        /// one.
        /// </summary>
        void load_A_Hit_to_the_Grid()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: load_A_Hit_to_the_Grid\n"); }

            bool first_hit = false;
            if (Hits_in_current_file.Count == 0)
            {
                first_hit = true;
            }

            // For the first hit the window starts 500 characters before the hit, or at 0 when the
            // hit is within the first 500; a hit at 1200 starts the window at 700. format_a_row
            // repeats this when it builds a row.
            if (first_hit == true)
            {
                if (loc_global <= 500)
                {
                    idx_global = 0;
                }
                else
                {
                    idx_global = loc_global - 500;
                }
            }

            This_Hit_Is_in_an_existing_row();
            format_a_row();

        }

        /// <summary>
        /// Renders one row as spans: plain text on white, original hits on LawnGreen, AD-HOC hits
        /// on Yellow, and the current hit inverted to black with coloured text. It also updates the
        /// "Hit X of N" heading, the hand and the scroll target, and sets next_search_start_index
        /// and wrap_forward for the loopers. The caller must first set exists_in_an_existing_row
        /// and the existing_row fields, through This_Hit_Is_in_an_existing_row or a Locate method.
        /// </summary>
        private void format_a_row()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: format_a_row\n"); }

            string text_of_a_row = "";

            int start_of_the_row_text_in_the_entire_file;
            int row_len;
            int Hit_Idx_Size_Of_Row;
            int delimiter_index ;

            if (exists_in_an_existing_row)
            {

                // Re-reads the row's slice from its stored start; +3 takes two characters past the
                // inclusive end, clamped to the file length. Start 700 and end 1699 give 1002
                // characters unless the file ends sooner.
                row_len = existing_row_end_index - existing_row_start_index + 3;
                if( (existing_row_start_index + row_len) > App.File_Contents_For_Scanning.Length)
                {
                    row_len = App.File_Contents_For_Scanning.Length - existing_row_start_index;
                }
                text_of_a_row = App.File_Contents_Verbatim.Substring(existing_row_start_index, row_len);
                text_of_a_row = text_of_a_row + B30blanks;
                row_len = text_of_a_row.Length;

                FormattedString Fmttd_string = new FormattedString();
                delimiter_index = 0;

                bool wrote_a_hit = false;

                string LastTextBeforeFormatting = "";

                // Marks this row as highlighted so the next Erase_Previous_Row_Highlight knows
                // which row to redraw without current-hit colours.
                last_row_formatted = existing_row_global;

                // Hits sharing a row must appear here in ascending, non-overlapping order, because
                // each gap is the next hit's row index minus the previous hit's end.
                foreach (Hits_Sequence element in Hits_in_current_file)
                {
                    if (element.Row_Number == existing_row_global)
                    {
                        wrote_a_hit = true;

                        // Text from the end of the previous hit to this hit; with delimiter_index
                        // 0 and a hit at row index 120, the first 120 characters form a white
                        // span.
                        Hit_Idx_Size_Of_Row = element.Hit_Row_Index - delimiter_index;
                        Fmttd_string.Spans.Add(new Span { Text = text_of_a_row.Substring(delimiter_index, Hit_Idx_Size_Of_Row),
                           BackgroundColor = Color.White, ForegroundColor = Color.Black, FontSize = 17, FontAttributes = FontAttributes.Italic});

                        if (element.Hit_Number == Current_Hit_Number_Global)
                        {
                            // Drawing hit 0 as the current hit sets wrap_backward; the navigation
                            // handlers clear it after scrolling.
                            if(Current_Hit_Number_Global == 0)
                            {
                                wrap_backward = true;
                            }

                            // This positions the screen scroller
                            int length_of_hit_row_text = element.Hit_Row_End_Index - element.Hit_Row_Start_Index + 1;
                            Scroll_To_Row_Global = element.Row_Number;
                            // Scrolls to the row end only when the hit lies past the middle of a
                            // row of at least 500 characters: a hit at 700 in a 1000 character row
                            // scrolls to the end, and a hit in a 450 character row scrolls to the
                            // start.
                            if (element.Hit_Row_Index > (length_of_hit_row_text / 2) )
                            {
                                Scroll_To_Start = false;  // To start scroll to end
                                if (length_of_hit_row_text < 500)
                                {
                                    Scroll_To_Start = true;  // To start scroll to start
                                }
                            }
                            else
                            {
                                Scroll_To_Start = true;  // To start scroll to start
                            }

                            // The current hit is drawn black with LawnGreen text for an original
                            // hit or Yellow text for an AD-HOC hit, the reverse of the other hits'
                            // colours.
                            if (!element.This_Is_An_ADHOC_HIT)
                            {
                                Fmttd_string.Spans.Add(new Span
                                { Text = text_of_a_row.Substring(element.Hit_Row_Index, element.Hit_Lenght),
                                    BackgroundColor = Color.Black, ForegroundColor = Color.LawnGreen ,FontSize = 17, FontAttributes = FontAttributes.Italic
                                });
                            }
                            else
                            {
                                Fmttd_string.Spans.Add(new Span
                                        { Text = text_of_a_row.Substring(element.Hit_Row_Index, element.Hit_Lenght),
                                            BackgroundColor = Color.Black, ForegroundColor = Color.Yellow,FontSize = 17, FontAttributes = FontAttributes.Italic
                                        });
                            }
                            // Moves the hand and the location heading to the current hit.
                            position_hand(element.Hit_File_Index, element.Hit_Number);
                        }
                        else
                        {
                            if (!element.This_Is_An_ADHOC_HIT)
                            {
                                Fmttd_string.Spans.Add(new Span
                                        { Text = text_of_a_row.Substring(element.Hit_Row_Index, element.Hit_Lenght),
                                            BackgroundColor = Color.LawnGreen, ForegroundColor = Color.Black, FontSize = 17, FontAttributes = FontAttributes.Italic
                                        });
                            }
                            else
                            {
                                Fmttd_string.Spans.Add(new Span
                                        { Text = text_of_a_row.Substring(element.Hit_Row_Index, element.Hit_Lenght),
                                            BackgroundColor = Color.Yellow, ForegroundColor = Color.Black,FontSize = 17, FontAttributes = FontAttributes.Italic
                                        });
                            }
                        }

                        // Moves the gap start past this hit; after the loop
                        // LastTextBeforeFormatting holds the text after the row's last hit.
                        delimiter_index = element.Hit_Row_Index + element.Hit_Lenght;
                        LastTextBeforeFormatting = text_of_a_row.Substring(delimiter_index, text_of_a_row.Length - delimiter_index);

                        if (element.Hit_Number == Current_Hit_Number_Global)
                        {

                            // When the current hit is the last expected one the next forward
                            // search wraps to index 0; otherwise it resumes just past the hit.
                            if (Number_Of_Hits_In_This_File == (element.Hit_Number + 1) )
                            {
                                next_search_start_index = 0;
                            }
                            else
                            {
                                next_search_start_index = element.Hit_File_Index + element.Hit_Lenght; ;
                            }
                        }

                    }

                }
                // If no listed hit belongs to existing_row_global, the label stays as it was and
                // no new row is built either.
                if (wrote_a_hit)
                {
                    // Closes the row with the text that follows its last hit.
                    Fmttd_string.Spans.Add(new Span
                    { Text = LastTextBeforeFormatting,
                        ForegroundColor = Color.Black,BackgroundColor = Color.White,FontSize = 17, FontAttributes = FontAttributes.Italic
                    });

                    {
                        ((Label)(Text_grid.Children.ElementAt(existing_row_global))).FormattedText = Fmttd_string;
                        // Labels were added one per row in row order, so the child at position
                        // existing_row_global is that row's label.
                        Text_grid.Children.ElementAt(existing_row_global).BackgroundColor = Color.White;
                    }

                    // Shows the zero-based number plus one: Current_Hit_Number_Global 4 with 12
                    // hits reads "Hit 5 of 12".
                    FormattedString Heading_format = new FormattedString();
                    Heading_format.Spans.Add(new Span { Text = " Hit ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
                    Heading_format.Spans.Add(new Span { Text = (Current_Hit_Number_Global + 1).ToString(), BackgroundColor = Color.Black,
                        ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic });
                    Heading_format.Spans.Add(new Span { Text = " of ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
                    Heading_format.Spans.Add(new Span { Text = Number_Of_Hits_In_This_File.ToString(), BackgroundColor = Color.Black, ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic });

                    Hit_Heading2.FormattedText = Heading_format;



                    return;
                }
            }
            else
            {
                if (loc_global <= 500)
                {
                    idx_global = 0;
                }
                else
                {
                    idx_global = loc_global - 500;
                }

                start_of_the_row_text_in_the_entire_file = idx_global;

                // Reads up to grid_row_size characters from the window start; the call also moves
                // idx_global just past the chunk, which becomes the row's inclusive end index
                // below.
                text_of_a_row = Get_next_chunk_of_text(idx_global);

                text_of_a_row = text_of_a_row + B30blanks;

                Hits_Sequence next_Hit = new Hits_Sequence();
                // The new hit records how much row text lay before its row, then the total grows
                // by this row's padded length.
                next_Hit.Row_Cumulative_Text_Start = cummulative_text_loaded_to_the_grid;
                cummulative_text_loaded_to_the_grid = cummulative_text_loaded_to_the_grid + text_of_a_row.Length;
                next_Hit.Row_Number = Row_count;
                // The new hit takes the next number and becomes current, so during loading the
                // current hit is the newest one.
                highest_hit_number = highest_hit_number + 1;
                next_Hit.Hit_Number = highest_hit_number;
                Current_Hit_Number_Global = next_Hit.Hit_Number;
                // A hit at 1200 with a window from 700 and a full 1000 character chunk gives row
                // start 700, row end 1699 and row index 500.
                next_Hit.Hit_Row_Start_Index = start_of_the_row_text_in_the_entire_file;  // Note this index is start of the row up to but not including the hit
                next_Hit.Hit_Row_End_Index = idx_global - 1;   // Note this index is beyond the ends of the hit
                next_Hit.Hit_Row_Index = App.last_loc - start_of_the_row_text_in_the_entire_file;
                int hit_idx = next_Hit.Hit_Row_Index;
                next_Hit.Hit_File_Index = App.last_loc;
                next_Hit.Hit_Lenght = App.last_lenght;
                // Inside AD-HOC mode the hit counts as AD-HOC when OS_Turn is false, the turn on
                // which the interleaving looper searched the AD-HOC term; outside AD-HOC mode the
                // flag is not set here.
                if (App.AD_HOC_Mode)
                {
                    if (!OS_Turn)
                    {
                        next_Hit.This_Is_An_ADHOC_HIT = true;
                    }
                    else
                    {
                        next_Hit.This_Is_An_ADHOC_HIT = false;
                    }
                }

                Hits_in_current_file.Add(next_Hit);

                // While a looper runs, the hit numbered one below the expected total is recorded
                // as the last position for the searcher.
                if (looper_cycling)
                {
                    if (highest_hit_number == (Number_Of_Hits_In_This_File - 1))
                    {
                        Last_loc_global = next_Hit.Hit_File_Index;

                        App.LAST_last_loc = Last_loc_global;
                        App.LAST_Hit_Number = next_Hit.Hit_Number;
                    }
                }

                // The last expected hit makes the next search start at 0 and sets wrap_forward,
                // which ends the looper loops.
                if (Number_Of_Hits_In_This_File == (next_Hit.Hit_Number + 1) )
                {
                    next_search_start_index = 0;
                    wrap_forward = true;
                }
                else
                {
                    wrap_forward = false;
                    next_search_start_index = next_Hit.Hit_File_Index + next_Hit.Hit_Lenght; ;
                }

                // ***** this is a new row ************
                FormattedString Fmst_string = new FormattedString();
                // The label starts with one extra blank, so hit_idx moves up by one: a row index
                // of 500 makes the first span 501 characters and the hit span start at 501.
                text_of_a_row = " " + text_of_a_row;  // put a blank on the front of next line
                hit_idx = hit_idx + 1;

                Fmst_string.Spans.Add(new Span { Text = text_of_a_row.Substring(0,hit_idx), ForegroundColor = Color.Black, BackgroundColor = Color.White, FontSize = 17, FontAttributes = FontAttributes.Italic });
                if (!next_Hit.This_Is_An_ADHOC_HIT)
                {
                    Fmst_string.Spans.Add(new Span
                    {
                        Text = text_of_a_row.Substring(hit_idx, next_Hit.Hit_Lenght),
                        BackgroundColor = Color.LawnGreen, ForegroundColor = Color.Black, FontSize = 17, FontAttributes = FontAttributes.Italic
                    });
                }
                else
                {
                    Fmst_string.Spans.Add(new Span
                    {
                        Text = text_of_a_row.Substring(hit_idx, next_Hit.Hit_Lenght),
                        BackgroundColor = Color.Yellow, ForegroundColor = Color.Black, FontSize = 17, FontAttributes = FontAttributes.Italic
                    });
                }
                // The rest of the row after the hit, padding included.
                Fmst_string.Spans.Add(new Span { Text = text_of_a_row.Substring(hit_idx + next_Hit.Hit_Lenght, text_of_a_row.Length - (hit_idx + next_Hit.Hit_Lenght)), ForegroundColor = Color.Black, BackgroundColor = Color.White, FontSize = 17, FontAttributes = FontAttributes.Italic });

                FormattedString Heading_format2 = new FormattedString();
                Heading_format2.Spans.Add(new Span { Text = "Hit ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
                Heading_format2.Spans.Add(new Span { Text = (Current_Hit_Number_Global + 1).ToString(), BackgroundColor = Color.Black,  ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic });
                Heading_format2.Spans.Add(new Span { Text = " of ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
                Heading_format2.Spans.Add(new Span { Text = Number_Of_Hits_In_This_File.ToString(), BackgroundColor = Color.Black, ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic });

                Hit_Heading2.FormattedText = Heading_format2;

                // StyleId carries the row number so On_Hit_Row_Clicked can map a tap back to the
                // row's hits.
                string row_nbr = Row_count.ToString();
                Label lbl2 = new Label
                {
                    FormattedText = Fmst_string,
                    BackgroundColor = Color.White,StyleId = row_nbr
                };

                Text_grid.RowDefinitions.Add(new RowDefinition { Height = box_height });

                // A tap on any row goes to On_Hit_Row_Clicked with the label as sender.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) => {
                    On_Hit_Row_Clicked(s,e);
                };

                lbl2.GestureRecognizers.Add(tapGestureRecognizer);

                // Adding at column 0, row Row_count keeps the child order equal to the row number,
                // which the ElementAt lookups and GetView rely on.
                Text_grid.Children.Add(lbl2, 0, Row_count);

                // This positions the screen scroller
                int length_of_hit_row_text = next_Hit.Hit_Row_End_Index - next_Hit.Hit_Row_Start_Index + 1;
                Scroll_To_Row_Global = next_Hit.Row_Number;
                // New rows use a threshold 100 characters past the middle: in a 1000 character row
                // a hit at row index 601 or more scrolls to the end, 600 or less to the start;
                // rows under 500 characters scroll to the start.
                if (next_Hit.Hit_Row_Index > ( (length_of_hit_row_text / 2) + 100))
                {
                    Scroll_To_Start = false;  // To start scroll to end
                    if (length_of_hit_row_text < 500)
                    {
                        Scroll_To_Start = true;  // To start scroll to start
                    }
                }
                else
                {
                    Scroll_To_Start = true;  // To start scroll to start
                }

                position_hand(next_Hit.Hit_File_Index, next_Hit.Hit_Number);

                // This row now holds the highlight, and the next new row gets the following
                // number.
                last_row_formatted = Row_count;

                Row_count++;
            }
        }

        /// <summary>
        /// Cycles the navigation filter from 1 to 2 to 3 and back to 1, swapping the switch image
        /// to match; the Locate methods apply the filter only while AD-HOC mode is on.
        /// </summary>
        async void Toggle_AD_HOC_looping(object sender, EventArgs args)
        {

            if (navigate_toggle_status == 1)
            {
                navigate_toggle_status = 2;
                AD_HOC_Switch.Source = "Nav_original.png";
                return;
            }
            if (navigate_toggle_status == 2)
            {
                navigate_toggle_status = 3;
                AD_HOC_Switch.Source = "Nav_ad_hoc.png";
                return;
            }
            if (navigate_toggle_status == 3)
            {
                navigate_toggle_status = 1;
                AD_HOC_Switch.Source = "Nav_both.png";
                return;
            }

        }

        /// <summary>
        /// Explains the orange bar that OnTouchEffectAction responds to.
        /// </summary>
        void info_for_vertical_orange_bar_clicked(object sender, EventArgs args)
        {
            DisplayAlert("About the orange Vertical Bar: ", "You can tap this to position to a hit in the file. The pointer hand will follow where you tap. \n\nClick the Info Button for more info.", "ok", " ");
        }

        /// <summary>
        /// Opens the scanned file in an external app through Launcher.OpenAsync, after a premium
        /// check that ends the handler with an alert when it fails. The clipboard first gets the
        /// original term; when App.hit_just_found_in_file_name_YorN is "Y" and an AD-HOC term
        /// exists, that term replaces it, so the clipboard holds one term.
        /// </summary>
        async void Start_App_Launch(object sender, EventArgs args)
        {

            if (!App.check_for_premium_version())
            {
                await DisplayAlert("PREMIUM FEATURE ONLY:", "This feature plus the other features listed on the main screen Menu are available for the nominal registration fee of $" + App.App_Price +
                    " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");
                return;
            }

            await Clipboard.SetTextAsync(App.Last_Search_Term_Used_OS);

            if (App.hit_just_found_in_file_name_YorN == "Y")
            {
                if (App.AD_HOC_Search_Term != "")
                {
                    await Clipboard.SetTextAsync(App.AD_HOC_Search_Term);
                }
            }

            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(App.File_Path_For_Scanning)
            });

        }

        /// <summary>
        /// Toggles AD-HOC mode. Entering saves the original search state and shows the term entry
        /// with its Cancel and All Done buttons; the search itself runs from
        /// All_Done_Button_Clicked. Leaving sets ad_hoc_cancel and ad_hoc_reEntry so
        /// restart_for_AD_HOC restores the original terms and rebuilds the original-only grid.
        /// </summary>
        async void Start_AD_HOC_Search(object sender, EventArgs args)
        {
            if (!App.AD_HOC_Mode)
            {
                // ad_hoc_reEntry set here makes the restart after All Done go through
                // ad_hoc_resume instead of the original-only rebuild.
                App.ad_hoc_reEntry = true;

                // Saved before any AD-HOC term is validated, since validation writes live fields
                // such as App.t2_Used.
                save_OS_Search_Terms();

                Enter_search_Term_Label.IsVisible = true;
                Clear_Search_Term_Button.IsVisible = true;
                Search_Term.IsVisible = true;
                Cancel_Button.IsVisible = true;
                All_Done_Button.IsVisible = true;
                Blue_Line.IsVisible = true;
                App.AD_HOC_Mode = true;
                navigate_toggle_status = 1;
                AD_HOC_Switch.Source = "Nav_both.png";
                AD_HOC_Search.Source = "button_exit_ad_hoc.png";
            }
            else
            {
                // The await yields for 400 ms with the loading message shown before the
                // synchronous restore and rebuild; the waiting popup pushed next is popped at the
                // end of restart_for_AD_HOC because Wait_Popup_Is_currently_Displayed is set.
                UserDialogs.Instance.ShowLoading("Highlighting the Original hits...Please Wait.", MaskType.None);
                await Task.Delay(400);
                AD_HOC_Search.Source = "button_ad_hoc_search.png";

                App.ad_hoc_cancel = true;
                App.ad_hoc_reEntry = true;

                await PopupNavigation.Instance.PushAsync(new Popup_For_Waiting(), true);
                App.Wait_Popup_Is_currently_Displayed = true;

                Restore_OS_Search_Terms();
                UserDialogs.Instance.HideLoading();
                Enter_search_Term_Label.IsVisible = false;
                Clear_Search_Term_Button.IsVisible = false;
                Search_Term.IsVisible = false;
                Cancel_Button.IsVisible = false;
                All_Done_Button.IsVisible = false;
                Blue_Line.IsVisible = false;
                navigate_toggle_status = 1;
                AD_HOC_Switch.Source = "Nav_both.png";
                restart_for_AD_HOC();
            }
        }

        /// <summary>
        /// Same exit path as leaving AD-HOC mode in Start_AD_HOC_Search; Cancel_Button_Clicked
        /// calls it after an AD-HOC term was refused for having no hits.
        /// </summary>
        async public void Back_To_Original_For_Cancelled_ADHOC_After_No_Hit_Search()
        {
            UserDialogs.Instance.ShowLoading("Highlighting the Original hits...Please Wait.", MaskType.None);
            await Task.Delay(400);
            AD_HOC_Search.Source = "button_ad_hoc_search.png";

            App.ad_hoc_cancel = true;
            App.ad_hoc_reEntry = true;

            await PopupNavigation.Instance.PushAsync(new Popup_For_Waiting(), true);
            App.Wait_Popup_Is_currently_Displayed = true;
            
            Restore_OS_Search_Terms();
            UserDialogs.Instance.HideLoading();
            Enter_search_Term_Label.IsVisible = false;
            Clear_Search_Term_Button.IsVisible = false;
            Search_Term.IsVisible = false;
            Cancel_Button.IsVisible = false;
            All_Done_Button.IsVisible = false;
            Blue_Line.IsVisible = false;
            navigate_toggle_status = 1;
            AD_HOC_Switch.Source = "Nav_both.png";
            restart_for_AD_HOC();
        }

        /// <summary>
        /// dont_back_out_of_this_page is set before the guide is pushed as a modal page over this
        /// one.
        /// </summary>
        public async void Display_Search_Guide(object o, EventArgs e)
        {
            App.dont_back_out_of_this_page = true;
            await Navigation.PushModalAsync(new Documentation_for_Scan_screen());
        }

        /// <summary>
        /// Validates the AD-HOC term and, when it passes, counts its hits, snapshots the parsed
        /// state into the AH_ set and rebuilds the grid with original and AD-HOC hits interleaved.
        /// Each failure turns AD-HOC mode off and puts back the AD-HOC button image.
        /// </summary>
        private void ad_hoc_resume()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: ad_hoc_resume\n"); }

            App.ad_hoc_reEntry = false;

            parse_and_validate_search_term pst = new parse_and_validate_search_term();

            App.validate_AD_HOC = true;
            // validate can change App.or_relationship, so its value is saved and put back whatever
            // the outcome; validate_AD_HOC is raised only for the call.
            bool bool_save = App.or_relationship;
            string display_message_for_doc = pst.validate(App.AD_HOC_Search_Term);  // returns empty if ok

            App.or_relationship = bool_save;  // restore in case syntax error
            App.validate_AD_HOC = false;
            // An empty message means the term parsed; a second term is still refused because
            // AD-HOC searches use term 1 only.
            if (display_message_for_doc == "" && (App.t2_Used == true))
            {
                DisplayAlert("Search: " + App.AD_HOC_Search_Term,
                                            "You can only use one term for an AD-HOC search.", "ok", " ");
                AD_HOC_Search.Source = "button_ad_hoc_search.png";
                App.AD_HOC_Mode = false;
                return;
            }
            if (display_message_for_doc != "")
            {
                // For the double-quote error the term is shown in three spans with the character
                // at App.double_quote_index in red; a 10 character term with index 4 splits into
                // characters 0 to 3, 4, and 5 to 9.
                if (display_message_for_doc == "You cannot type more than one contiguous double quote in a Search Term:")
                {
                    int quote_idx = App.double_quote_index;

                    FormattedString pst_format = new FormattedString();
                    pst_format.Spans.Add(new Span
                    { Text = "You cannot type more than one contiguous double quote in a Search Term:\n\n",
                        BackgroundColor = Color.Red, ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic
                    });

                    pst_format.Spans.Add(new Span
                    { Text = App.AD_HOC_Search_Term.Substring(0, quote_idx),
                        BackgroundColor = Color.White, ForegroundColor = Color.Black, FontSize = 20, FontAttributes = FontAttributes.Italic
                    });
                    pst_format.Spans.Add(new Span
                    { Text = App.AD_HOC_Search_Term.Substring(quote_idx, 1),
                        BackgroundColor = Color.Red, ForegroundColor = Color.White, FontSize = 20, FontAttributes = FontAttributes.Italic
                    });
                    pst_format.Spans.Add(new Span
                    { Text = App.AD_HOC_Search_Term.Substring(quote_idx + 1, App.AD_HOC_Search_Term.Length - quote_idx - 1),
                        BackgroundColor = Color.White, ForegroundColor = Color.Black, FontSize = 20, FontAttributes = FontAttributes.Italic
                    });


                    FormHelpers.FormattedPoppup(Navigation, pst_format);

                    AD_HOC_Search.Source = "button_ad_hoc_search.png";
                    App.AD_HOC_Mode = false;
                    return;
                }

                DisplayAlert(App.err_message_title, display_message_for_doc, "ok", " ");

                AD_HOC_Search.Source = "button_ad_hoc_search.png";
                App.AD_HOC_Mode = false;
                return;

            }
            else
            {
                AD_HOC_Search.Source = "button_exit_ad_hoc.png";
                App.AD_HOC_Mode = true;
                AD_HOC_Old_Term = "";   //Reset because this is a new Search Criterion
                Count_The_Hits_AD_HOC(App.text_global_for_Search);
                // The AD-HOC count is added to the original total, so "Hit X of N", wrap checks
                // and slider math cover both kinds.
                Number_Of_Hits_In_This_File = Number_Of_Hits_In_This_File + App.Number_Of_Hits_In_This_File_AD_HOC;

                save_AH_Search_Terms();
                // Zeroed after the snapshot so the stored AD-HOC position starts at the file
                // beginning.
                App.AH_last_loc = 0;
                // Old hits and rows are removed before the interleaving looper builds the grid
                // anew.
                Hits_in_current_file.Clear();
                Text_grid.Children.Clear();
                Text_grid.RowDefinitions = new RowDefinitionCollection();
                Text_grid.ColumnDefinitions = new ColumnDefinitionCollection();

                Find_Next_Hit_Looper_AD_HOC();
            }
        }

        /// <summary>
        /// Loads original and AD-HOC hits in file order by alternating two searches over
        /// App.File_Contents_For_Scanning. Before each search the matching OS_ or AH_ set is
        /// restored into the live fields, and the results are copied back afterwards.
        /// current_position holds the start of the other term's pending hit: a found hit beyond it
        /// is not loaded, and the turn passes to the other term, which resumes at its pending hit.
        /// After the loop hit 0 becomes current and row 0 is scrolled into view.
        /// </summary>
        private void Find_Next_Hit_Looper_AD_HOC()
        {

            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Find_Next_Hit_Looper_AD_HOC\n"); }

            Boolean loop = true;
            next_search_start_index = 0;
            int pos_save = 0;
            Current_Hit_Number_Global = 0;
            int Ad_hoc_start = 0;
            int OS_start = 0;
            int Ad_hoc_end = 0;
            int OS_end = 0;
            Universal_Searcher us = new Universal_Searcher();
            Boolean found_OS = false;
            Boolean found_AH = false;
            Hits_in_current_file.Clear();
            Text_grid.Children.Clear();
            Text_grid.RowDefinitions = new RowDefinitionCollection();
            Text_grid.ColumnDefinitions = new ColumnDefinitionCollection();
            looper_cycling = true;

            App.search_called_from_scan_a_file = true;
            // The first hit of each term is found from index 0 only to choose which term goes
            // first; nothing is loaded by these two probes.
            Restore_OS_Search_Terms();
            App.scan_a_file_term_to_use = App.OS_last_term_used;
            found_OS = us.Search_a_File(App.File_Contents_For_Scanning, next_search_start_index);

            if (found_OS && Current_Hit_Number_Global < 1001)
            {
                App.OS_last_loc = App.last_loc;
                App.OS_last_lenght = App.last_lenght;
                App.OS_LAST_last_loc = App.LAST_last_loc;
                App.OS_LAST_Hit_Number = App.LAST_Hit_Number;
                App.OS_t1_last_loc = App.t1_last_loc;
                App.OS_t1_last_lenght = App.t1_last_lenght;
                App.OS_t2_last_loc = App.t2_last_loc;
                App.OS_t2_last_lenght = App.t2_last_lenght;
                OS_start = App.last_loc;  //Save the start of the Search for later use
                pos_save = App.last_loc;

                next_search_start_index = App.last_loc + App.last_lenght;
                OS_end = next_search_start_index;
            }

            next_search_start_index = 0;

            Restore_AH_Search_Terms();
            App.scan_a_file_term_to_use = 1;
            found_AH = us.Search_a_File(App.File_Contents_For_Scanning, next_search_start_index);
            if (found_AH && Current_Hit_Number_Global < 1001)
            {
                App.AH_last_loc = App.last_loc;
                App.AH_last_lenght = App.last_lenght;
                App.AH_LAST_last_loc = App.LAST_last_loc;
                App.AH_LAST_Hit_Number = App.LAST_Hit_Number;
                App.AH_t1_last_loc = App.t1_last_loc;
                App.AH_t1_last_lenght = App.t1_last_lenght;
                App.AH_t2_last_loc = App.t2_last_loc;
                App.AH_t2_last_lenght = App.t2_last_lenght;
                Ad_hoc_start = App.last_loc;  //Save the start of the Search for later use
                pos_save = App.last_loc;

                next_search_start_index = App.last_loc + App.last_lenght;
                Ad_hoc_end = next_search_start_index;
            }

            int current_position = 0;
            // The term whose first hit ends earlier goes first, and current_position takes the
            // other term's first hit start. An original hit at 100 of length 5 against an AD-HOC
            // hit at 50 of length 3 gives 105 > 53, so AD-HOC goes first with current_position
            // 100. Equal ends let the original term go first.
            if (OS_end > Ad_hoc_end)
            {
                current_position = OS_start;
                OS_Turn = false;
            }
            else
            {
                current_position = Ad_hoc_start;
                OS_Turn = true;
            }
            // Both search starts go back to 0 and both counts to zero, so the loop finds and
            // counts the hits again from the file start.
            next_search_start_index = 0;
            OS_end = 0;
            Ad_hoc_end = 0;

            App.Number_Of_Hits_In_This_File_AD_HOC = 0;
            App.Number_Of_Hits_In_This_File_OS = 0;

            while (loop)
            {

                // wrap_forward is set by format_a_row or This_Hit_Is_in_an_existing_row when the
                // last expected hit loads, or below when neither search finds anything.
                if (wrap_forward)
                {
                    loop = false;
                }
                else
                {

                    found_AH = false;
                    found_OS = false;


                    if (OS_Turn)
                    {

                        Restore_OS_Search_Terms();
                        App.scan_a_file_term_to_use = App.OS_last_term_used;
                        found_OS = us.Search_a_File(App.File_Contents_For_Scanning, OS_end);
                        if (found_OS)
                        {
                            App.OS_last_loc = App.last_loc;
                            loc_global = App.last_loc;
                            App.OS_last_lenght = App.last_lenght;
                            App.OS_LAST_last_loc = App.LAST_last_loc;
                            App.OS_LAST_Hit_Number = App.LAST_Hit_Number;
                            App.OS_t1_last_loc = App.t1_last_loc;
                            App.OS_t1_last_lenght = App.t1_last_lenght;
                            App.OS_t2_last_loc = App.t2_last_loc;
                            App.OS_t2_last_lenght = App.t2_last_lenght;
                            // OS_start keeps where this search began, so when the AD-HOC search
                            // runs dry the original search can resume from there and find its
                            // pending hit again.
                            OS_start = next_search_start_index;
                            pos_save = App.last_loc;

                            next_search_start_index = App.last_loc + App.last_lenght;
                            OS_end = next_search_start_index;
                        }
                        else
                        {
                            // With no more original hits but fewer hits loaded than expected, the
                            // AD-HOC search resumes from where its last search began.
                            OS_Turn = false;
                            if ((Current_Hit_Number_Global + 1) < Number_Of_Hits_In_This_File)
                            {
                                Ad_hoc_end = Ad_hoc_start;
                                continue;
                            }
                        }
                    }
                    else
                    {


                        Restore_AH_Search_Terms();
                        App.scan_a_file_term_to_use = 1;
                        found_AH = us.Search_a_File(App.File_Contents_For_Scanning, Ad_hoc_end);
                        if (found_AH)
                        {
                            App.AH_last_loc = App.last_loc;
                            loc_global = App.last_loc;
                            App.AH_last_lenght = App.last_lenght;
                            App.AH_LAST_last_loc = App.LAST_last_loc;
                            App.AH_LAST_Hit_Number = App.LAST_Hit_Number;
                            App.AH_t1_last_loc = App.t1_last_loc;
                            App.AH_t1_last_lenght = App.t1_last_lenght;
                            App.AH_t2_last_loc = App.t2_last_loc;
                            App.AH_t2_last_lenght = App.t2_last_lenght;
                            Ad_hoc_start = next_search_start_index;
                            pos_save = App.last_loc;

                            next_search_start_index = App.last_loc + App.last_lenght;
                            Ad_hoc_end = next_search_start_index;
                        }
                        else
                        {
                            // With no more AD-HOC hits but fewer hits loaded than expected, the
                            // original search resumes from where its last search began.
                            if ((Current_Hit_Number_Global + 1) < Number_Of_Hits_In_This_File)
                            {
                                OS_Turn = true;
                                OS_end = OS_start;
                                continue;
                            }
                        }
                    }

                    // Loading ends when both searches fail in one pass or the current hit number
                    // passes App.Max_Hits_In_A_File.
                    if ((!found_AH && !found_OS) || Current_Hit_Number_Global > App.Max_Hits_In_A_File)
                    {
                        wrap_forward = true;

                    }


                    else
                    {

                        // A hit past current_position lies after the other term's pending hit, so
                        // it waits: current_position moves to it, the other term's start is set
                        // back to its pending hit and the turn switches. Continuing the trace, an
                        // AD-HOC hit at 200 with current_position 100 sets OS_end to 100 and
                        // OS_Turn to true, so the original hit at 100 loads next.
                        if (pos_save > current_position)
                        {
                            int previous_position = current_position;
                            current_position = pos_save;
                            if (OS_Turn)
                            {
                                next_search_start_index = previous_position;
                                Ad_hoc_end = next_search_start_index;
                                OS_Turn = false;
                            }
                            else
                            {
                                next_search_start_index = previous_position;
                                OS_end = next_search_start_index;
                                OS_Turn = true;
                            }
                        }
                        else
                        {

                            // The hit lies before the other term's pending hit, so it is counted
                            // for its term and loaded.
                            if (OS_Turn)
                            {
                                App.Number_Of_Hits_In_This_File_OS++;
                            }
                            else
                            {
                                App.Number_Of_Hits_In_This_File_AD_HOC++;
                            }

                            load_A_Hit_to_the_Grid();

                            // next_search_start_index is 0 here when format_a_row has just loaded
                            // the last expected hit, and the current number then returns to 0.
                            if (next_search_start_index == 0)
                            {
                                Current_Hit_Number_Global = 0;
                            }
                        }

                    }

                }
            }

            looper_cycling = false;   // Data of Last Hit Position is loaded before this Hit #.
            // Setting the number to 1 and stepping back with Locate_Previous_Hit selects hit 0,
            // and format_a_row redraws its row with hit 0 as current.
            Current_Hit_Number_Global = 1;   //force a reload to restore Hit #0
            Locate_Previous_Hit();
            format_a_row();

            // After loading, the view scrolls to row 0 rather than to the last row built.
            Scroll_To_Row_Global = 0;
            View View_to_scroll_to = GetView(0, Scroll_To_Row_Global);
            if (Scroll_To_Start)
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.Start, false);
            }
            else
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.End, false);
            }

        }

        /// <summary>
        /// Makes the first listed hit of the tapped row current. The filter goes back to both kinds
        /// first, so Locate_Previous_Hit cannot reject the hit; the number is set one past the hit
        /// and stepped back onto it.
        /// </summary>
        async void On_Hit_Row_Clicked(object sender, EventArgs args)
        {
            Label sender1 = (Label)sender;

            set_navigation_to_both();

            // The row number comes from the StyleId that format_a_row gave the label.
            int selected_row = Convert.ToInt32(sender1.StyleId);
            foreach (Hits_Sequence element in Hits_in_current_file)
            {
                if(selected_row == element.Row_Number)
                {
                    Current_Hit_Number_Global = element.Hit_Number + 1;

                    Locate_Previous_Hit();
                    format_a_row();
                    break;
                }
            }

            View View_to_scroll_to = GetView(0, Scroll_To_Row_Global);
            if (Scroll_To_Start)
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.Start, false);
            }
            else
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.End, false);
            }
        }

        /// <summary>
        /// Updates the "Loc.: N %" heading from the hit's file position and moves the hand on the
        /// orange bar by hit number. A hit at 5000 in a 20000 character file shows 25 %, and hit 30
        /// of 120 on a 600 pixel bar gives Slider_y 150. slider_height comes from the last paint,
        /// so before the first paint the hand is placed at 0.
        /// </summary>
        private void position_hand(int hit_LOCATION_IN_FILE, int hit_number)
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: position_hand\n"); }

            double percent;
            double number_of_hits = Convert.ToDouble(Number_Of_Hits_In_This_File);
            percent = ( Convert.ToDouble( hit_LOCATION_IN_FILE) /
                    Convert.ToDouble ( App.File_Contents_For_Scanning.Length) );

            // The bar position follows the hit's number among all hits, not its place in the file,
            // so evenly spaced hand steps can cover uneven stretches of text.
            int slider_pos = Convert.ToInt32(Math.Floor((hit_number / number_of_hits) * slider_height));

            int Pct = Convert.ToInt32(Math.Floor(percent * 100));


            FormattedString Heading3_format = new FormattedString();
            Heading3_format.Spans.Add(new Span { Text = "Loc.:\n", 
                BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
            Heading3_format.Spans.Add(new Span { Text = Pct.ToString(), 
                BackgroundColor = Color.Black, ForegroundColor = Color.White, FontSize = 16, FontAttributes = FontAttributes.Italic });
            Heading3_format.Spans.Add(new Span { Text = " %", 
                BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });

            Hit_Heading3.FormattedText = Heading3_format;

            Slider_y = slider_pos;
            Vertical_Slider_canvasView.InvalidateSurface();

        }

        /// <summary>
        /// Decides how the hit at App.last_loc is shown. First pass: a listed hit at the same file
        /// index is reused and made current. Second pass: a hit that fits inside an existing row's
        /// file range is added to that row as a new Hits_Sequence. Otherwise it returns false with
        /// exists_in_an_existing_row false, so format_a_row builds a new row. Whenever another row
        /// is about to take the highlight, the previously highlighted row is first redrawn in
        /// normal colours.
        /// </summary>
        private bool This_Hit_Is_in_an_existing_row()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: This_Hit_Is_in_an_existing_row\n"); }

            is_already_displayed = false;

            existing_row_global = 0;
            exists_in_an_existing_row = false;

            foreach (Hits_Sequence element in Hits_in_current_file)
            {

                if (App.last_loc == element.Hit_File_Index)
                {

                    existing_row_global = element.Row_Number;
                    existing_row_start_index = element.Hit_Row_Start_Index;
                    existing_row_end_index = element.Hit_Row_End_Index;
                    is_already_displayed = true;
                    exists_in_an_existing_row = true;
                    Current_Hit_Number_Global = element.Hit_Number;
                    // The recorded length replaces App.last_lenght so the redraw uses the length
                    // stored with this hit.
                    App.last_lenght = element.Hit_Lenght;

                    if (existing_row_global != last_row_formatted)
                    {
                        // When the match is in row 0 the erase targets the highest row, Row_count
                        // - 1, instead of last_row_formatted.
                        if (existing_row_global == 0)
                        {
                            last_row_formatted = Row_count - 1;  // if this row does not exist go back to last row, which is the highest reversd number
                        }
                        Erase_Previous_Row_Highlight();
                    }
                    return true;
                }
            }

            foreach (Hits_Sequence element in Hits_in_current_file)
            {
                // The hit fits when it starts at or after the row start and ends no later than one
                // past the inclusive end: a row from 700 to 1699 takes a hit at 1690 of length 10
                // but not of length 11.
                if (App.last_loc >= element.Hit_Row_Start_Index &&
                    (App.last_loc + App.last_lenght) <= (element.Hit_Row_End_Index + 1))
                {

                    existing_row_global = element.Row_Number;
                    existing_row_start_index = element.Hit_Row_Start_Index;
                    existing_row_end_index = element.Hit_Row_End_Index;
                    is_already_displayed = false;
                    exists_in_an_existing_row = true;

                    // The new hit is numbered and flagged the same way as in format_a_row's
                    // new-row branch, keeping Hit_Number equal to list position.
                    Hits_Sequence next_Hit = new Hits_Sequence();
                    next_Hit.Row_Number = existing_row_global;
                    highest_hit_number = highest_hit_number + 1;
                    next_Hit.Hit_Number = highest_hit_number;
                    Current_Hit_Number_Global = next_Hit.Hit_Number;
                    next_Hit.Hit_Row_Start_Index = existing_row_start_index;  // Note this index is start of the row up to but not including the 1st character of the Hit
                    next_Hit.Hit_Row_End_Index = existing_row_end_index;   // Note this index is beyond the ends of the hit
                    next_Hit.Hit_Row_Index = App.last_loc - existing_row_start_index;
                    next_Hit.Hit_File_Index = App.last_loc;
                    next_Hit.Hit_Lenght = App.last_lenght;
                    if (App.AD_HOC_Mode)
                    {
                        if (!OS_Turn)
                        {
                            next_Hit.This_Is_An_ADHOC_HIT = true;
                        }
                        else
                        {
                            next_Hit.This_Is_An_ADHOC_HIT = false;
                        }
                    }

                    Hits_in_current_file.Add(next_Hit);

                    if (looper_cycling)
                    {
                        if (highest_hit_number == (Number_Of_Hits_In_This_File - 1))
                        {
                            Last_loc_global = next_Hit.Hit_File_Index;

                            App.LAST_last_loc = Last_loc_global;
                            App.LAST_Hit_Number = next_Hit.Hit_Number;
                        }
                    }

                    // The last expected hit makes the next search start at 0 and sets wrap_forward
                    // for the loopers.
                    if (Number_Of_Hits_In_This_File == (next_Hit.Hit_Number + 1))
                    {
                        next_search_start_index = 0;
                        wrap_forward = true;
                    }
                    else
                    {
                        wrap_forward = false;
                    }

                    if (existing_row_global != last_row_formatted)
                    {
                        Erase_Previous_Row_Highlight();
                    }
                    return true;
                }
            }

            // No row holds the hit, so the old highlight is cleared before format_a_row builds a
            // new row.
            Erase_Previous_Row_Highlight();
            return false;
        }

        /// <summary>
        /// Redraws row last_row_formatted with each of its hits in normal colours, original on
        /// LawnGreen and AD-HOC on Yellow, removing the inverted current-hit look. The row text is
        /// read once from its first listed hit with the same +3 slice and 30 blank padding as
        /// format_a_row. If no hit belongs to that row, the label is left unchanged.
        /// </summary>
        private void Erase_Previous_Row_Highlight()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Erase_Previous_Row_Highlight\n"); }

            string text_of_a_row = "";
            bool once = false;
            bool wrote_a_hit = false;
            int delimiter_index = 0;
            string Last_Text_before_formatting = "";
            FormattedString Fmst_string = new FormattedString();

            int row_len = 0;


            foreach (Hits_Sequence element in Hits_in_current_file)
            {
                if (element.Row_Number == last_row_formatted)
                {
                    if (!once)
                    {
                        row_len = element.Hit_Row_End_Index - element.Hit_Row_Start_Index + 3;
                        if ((element.Hit_Row_Start_Index + row_len) > App.File_Contents_For_Scanning.Length)
                        {
                            row_len = App.File_Contents_For_Scanning.Length - element.Hit_Row_Start_Index;
                        }
                        text_of_a_row = App.File_Contents_Verbatim.Substring(element.Hit_Row_Start_Index, row_len) ;
                        text_of_a_row = text_of_a_row + B30blanks;
                        row_len = text_of_a_row.Length;


                        once = true;
                    }
                    wrote_a_hit = true;
                    int Hit_Idx_Size_Of_Row = element.Hit_Row_Index - delimiter_index;
                    Fmst_string.Spans.Add(new Span
                    {
                        Text = text_of_a_row.Substring(delimiter_index, Hit_Idx_Size_Of_Row),
                        BackgroundColor = Color.White,
                        ForegroundColor = Color.Black, FontSize = 17, FontAttributes = FontAttributes.Italic
                    });

                    if (!element.This_Is_An_ADHOC_HIT)
                    {
                        Fmst_string.Spans.Add(new Span
                        {
                            Text = text_of_a_row.Substring(element.Hit_Row_Index, element.Hit_Lenght),
                            BackgroundColor = Color.LawnGreen, ForegroundColor = Color.Black, FontSize = 17, FontAttributes = FontAttributes.Italic
                        });
                    }
                    else
                    {
                        Fmst_string.Spans.Add(new Span
                        {
                            Text = text_of_a_row.Substring(element.Hit_Row_Index, element.Hit_Lenght),
                            BackgroundColor = Color.Yellow, ForegroundColor = Color.Black, FontSize = 17, FontAttributes = FontAttributes.Italic
                        });
                    }
                    delimiter_index = element.Hit_Row_Index + element.Hit_Lenght;
                    Last_Text_before_formatting = text_of_a_row.Substring(delimiter_index, text_of_a_row.Length - delimiter_index);
                }
            }
            if (wrote_a_hit)
            {

                Fmst_string.Spans.Add(new Span
                {
                    Text = Last_Text_before_formatting,
                    ForegroundColor = Color.Black, BackgroundColor = Color.White, FontSize = 17, FontAttributes = FontAttributes.Italic
                });

                ((Label)(Text_grid.Children.ElementAt(last_row_formatted))).FormattedText =   Fmst_string;
                
                Text_grid.Children.ElementAt(last_row_formatted).BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// Takes the hit at list position Current_Hit_Number_Global + 1 and, if the filter allows
        /// it, makes it current and sets the existing_row fields so format_a_row redraws its row. A
        /// rejected hit sets hit_found false and leaves the number unchanged, so the caller steps
        /// it. Callers must keep Current_Hit_Number_Global + 1 within the list.
        /// </summary>
        private bool Locate_Next_Hit()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Locate_Next_Hit\n"); }

            Hits_Sequence next_Hit = (Hits_Sequence)Hits_in_current_file[Current_Hit_Number_Global + 1];  //Note this is an inc
            hit_found = true;
            if (App.AD_HOC_Mode)
            {
                // Filter 2 skips AD-HOC hits and filter 3 skips original hits; outside AD-HOC mode
                // neither check runs.
                if (navigate_toggle_status == 2 && next_Hit.This_Is_An_ADHOC_HIT)
                {
                    hit_found = false;
                    return false;
                }
                if (navigate_toggle_status == 3 && !next_Hit.This_Is_An_ADHOC_HIT)
                {
                    hit_found = false;
                    return false;
                }
            }

            // The old highlight is cleared before the existing_row fields switch to the new hit's
            // row.
            Erase_Previous_Row_Highlight();

            existing_row_global = next_Hit.Row_Number;

            existing_row_start_index = next_Hit.Hit_Row_Start_Index;
            existing_row_end_index = next_Hit.Hit_Row_End_Index;

            App.last_lenght = next_Hit.Hit_Lenght;

            is_already_displayed = true;
            exists_in_an_existing_row = true;
            Current_Hit_Number_Global = next_Hit.Hit_Number;



            return true;

        }

        /// <summary>
        /// Mirror of Locate_Next_Hit at list position Current_Hit_Number_Global - 1. Several
        /// handlers set the number to a target plus one and call this to select the target hit
        /// directly.
        /// </summary>
        private bool Locate_Previous_Hit()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Locate_Previous_Hit\n"); }

            Hits_Sequence previous_Hit = (Hits_Sequence)Hits_in_current_file[Current_Hit_Number_Global - 1];  //Note this is a decrement
            hit_found = true;
            if (App.AD_HOC_Mode)
            {
                if (navigate_toggle_status == 2 && previous_Hit.This_Is_An_ADHOC_HIT)
                {
                    hit_found = false;
                    return false;
                }
                if (navigate_toggle_status == 3 && !previous_Hit.This_Is_An_ADHOC_HIT)
                {
                    hit_found = false;
                    return false;
                }
            }

            Erase_Previous_Row_Highlight();

            existing_row_global = previous_Hit.Row_Number;

            existing_row_start_index = previous_Hit.Hit_Row_Start_Index;
            existing_row_end_index = previous_Hit.Hit_Row_End_Index;

            App.last_lenght = previous_Hit.Hit_Lenght;

            is_already_displayed = true;
            exists_in_an_existing_row = true;
            Current_Hit_Number_Global = previous_Hit.Hit_Number;


            return true;

        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Scrolls vertically to the offset in current_hit_start_text, which initialise_Globals
            // resets to 0.
            Text_scrollview.ScrollToAsync(0, current_hit_start_text, false);
        }

        private void On_slider_changed(object sender, ValueChangedEventArgs args)
        {
            double slider_changed_value = args.NewValue;

            // Moving the slider resets the navigation filter to both kinds.
            set_navigation_to_both();

            int ii = Convert.ToInt32(Math.Round(slider_changed_value / 200 * (highest_hit_number + 1)));
        }

        /// <summary>
        /// Builds the grid for the original terms only: each hit found is loaded and its start and
        /// length appended to App.OS_Start_Positions and App.OS_Positions_Lenght. Loading stops
        /// when a search fails, when the last expected hit sets wrap_forward, or when the current
        /// hit number passes 1000. A final search from 0 finds the first hit again, which matches
        /// an existing hit and so becomes the current one.
        /// </summary>
        private void Find_Next_Hit_Looper()
        {

            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Find_Next_Hit_Looper\n"); }

            Boolean loop = true;
            next_search_start_index = 0;

            Universal_Searcher us = new Universal_Searcher();

            looper_cycling = true;   // Data of Last Hit Position is loaded before this Hit #.
            App.OS_Start_Positions.Clear();
            // The position lists are emptied so they hold only this file's hits, in the order
            // found.
            App.OS_Positions_Lenght.Clear();

            UserDialogs.Instance.ShowLoading("Loading", null);
            Task.Delay(40000);



            while (loop)
            {

                if (wrap_forward)
                {
                    loop = false;
                    continue;
                }


                Boolean loop_item_found = us.Search_a_File(App.File_Contents_For_Scanning, next_search_start_index);
                loc_global = App.last_loc;
                // A search starting at 0 belongs to hit 0, so the current number is reset.
                if (next_search_start_index == 0)
                {
                    Current_Hit_Number_Global = 0;
                }

                // The first hit is loaded without the 1001 check; later hits need the current
                // number below 1001.
                if (loop_item_found && next_search_start_index == 0)
                {
                    load_A_Hit_to_the_Grid();
                    App.OS_Start_Positions.Add(App.last_loc);
                    App.OS_Positions_Lenght.Add(App.last_lenght);
                    next_search_start_index = App.last_loc + App.last_lenght;
                    continue;
                }

                if (loop_item_found && Current_Hit_Number_Global < 1001)
                {
                    
                    load_A_Hit_to_the_Grid();
                    App.OS_Start_Positions.Add(App.last_loc);
                    App.OS_Positions_Lenght.Add(App.last_lenght);
                    next_search_start_index = App.last_loc + App.last_lenght;

                }
                else
                {
                    wrap_forward = true;
                }

            }
            UserDialogs.Instance.HideLoading();



            looper_cycling = false;   // Data of Last Hit Position is loaded before this Hit #.
            // This_Hit_Is_in_an_existing_row matches the repeated first hit by file index, so it
            // is redrawn as current rather than added twice.
            us.Search_a_File(App.File_Contents_For_Scanning, 0);
            load_A_Hit_to_the_Grid();
            next_search_start_index = App.last_loc + App.last_lenght;

            View View_to_scroll_to = GetView(0, Scroll_To_Row_Global);
            if (Scroll_To_Start)
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.Start, false);
            }
            else
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.End, false);
            }
            UserDialogs.Instance.HideLoading();

        }

        /// <summary>
        /// Moves to the next hit the filter allows, wrapping from the last expected hit to the
        /// first. Each rejected hit advances the number by one and the loop tries again; the early
        /// returns for a filtered kind with no hits keep the loop from running with nothing to
        /// accept.
        /// </summary>
        async private void Find_Next_Hit(object sender, EventArgs args)
        {

            going_backwards = false;
            if (App.AD_HOC_Mode)
            {
                if (navigate_toggle_status == 2)
                {
                    if (App.Number_Of_Hits_In_This_File_OS == 0)
                    {
                        return;
                    }
                }
                if (navigate_toggle_status == 3)
                {
                    if (App.Number_Of_Hits_In_This_File_AD_HOC == 0)
                    {
                        return;
                    }
                }
            }

            hit_found = false;
            while (!hit_found)
            {
                if (Current_Hit_Number_Global != (Number_Of_Hits_In_This_File - 1))
                {
                    Locate_Next_Hit();
                    if (hit_found)
                    {
                        format_a_row();
                    }
                    else
                    {
                        Current_Hit_Number_Global++;
                    }
                }
                else
                {
                    // At the last hit the number becomes -1, so Locate_Next_Hit reads position 0:
                    // with 5 hits, hit 4 moves on to hit 0.
                    Erase_Previous_Row_Highlight();
                    Current_Hit_Number_Global = -1;
                    Locate_Next_Hit();
                    if (hit_found)
                    {
                        format_a_row();
                    }
                    else
                    {
                        Current_Hit_Number_Global++;
                    }
                }
            }

            // Scrolls to the row format_a_row chose, at its start or end.
            View View_to_scroll_to = GetView(0, Scroll_To_Row_Global);
            if (Scroll_To_Start)
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.Start, false);
            }
            else
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.End, false);
            }

            wrap_backward = false;   //Doing this toggle stops it from skipping Hit #0 when you look backwards after wrap_forward.
        }

        /// <summary>
        /// Returns the grid child at the given column and row, or null when none is there; the
        /// scroll calls pass that view to ScrollToAsync.
        /// </summary>
        public View GetView(int col, int row)
        {
            foreach (View child in Text_grid.Children)
            {
                if (col == Grid.GetColumn(child) && row == Grid.GetRow(child))
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Mirror of Find_Next_Hit, moving backwards and wrapping from hit 0 to the last expected
        /// hit.
        /// </summary>
        async private void Find_Previous_Hit(object sender, EventArgs args)
        {
            going_backwards = true;

            if (App.AD_HOC_Mode)
            {
                if (navigate_toggle_status == 2)
                {
                    if (App.Number_Of_Hits_In_This_File_OS == 0)
                    {
                        return;
                    }
                }
                if (navigate_toggle_status == 3)
                {
                    if (App.Number_Of_Hits_In_This_File_AD_HOC == 0)
                    {
                        return;
                    }
                }
            }

            hit_found = false;
            while (!hit_found)
            {
                if (Current_Hit_Number_Global != 0)
                {
                    Locate_Previous_Hit();
                    if (hit_found)
                    {
                        format_a_row();
                    }
                    else
                    {
                        Current_Hit_Number_Global--;
                    }
                }
                else
                {
                    Erase_Previous_Row_Highlight();
                    // From hit 0 the number becomes the hit total, so Locate_Previous_Hit reads
                    // the last position: with 5 hits, hit 0 moves back to hit 4.
                    Current_Hit_Number_Global = (Number_Of_Hits_In_This_File);
                    Locate_Previous_Hit();
                    if (hit_found)
                    {
                        format_a_row();
                    }
                    else
                    {
                        Current_Hit_Number_Global--;
                    }
                }
            }
            View View_to_scroll_to = GetView(0, Scroll_To_Row_Global);
            if (Scroll_To_Start)
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.Start, false);
            }
            else
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.End, false);
            }

            going_backwards = false;   //Doing this toggle stops it from skipping Hit #0 when you look backwards after wrap_forward.

            wrap_backward = false;   //Doing this toggle stops it from skipping Hit #0 when you look backwards after wrap_forward.
        }

        /// <summary>
        /// Jumps to the hit number typed in Goto_Hit_entry, counted from 1; an entry
        /// Goto_Hit_Number_Changed did not accept gets an alert with the valid range. Entry 7 reads
        /// list position 6, sets the number to 7 and steps back onto hit 6.
        /// </summary>
        public void Go_To_A_Hit_Number(object o, EventArgs e)
        {
            int hit_nbr = Number_Of_Hits_In_This_File;

            if (valid_goto_number_entered == false)
            {
                if (hit_nbr == 1)
                {
                    DisplayAlert(" ", "There is only one hit.", "ok", " ");
                }
                else
                {
                    DisplayAlert(" ", "The hit number must be 1 to " + hit_nbr.ToString(), "ok", " ");
                }
                return;
            }

            set_navigation_to_both();
            Hits_Sequence next_Hit = (Hits_Sequence)Hits_in_current_file[valid_goto_number - 1];

            Current_Hit_Number_Global = next_Hit.Hit_Number + 1;

            Locate_Previous_Hit();
            format_a_row();
            View View_to_scroll_to = GetView(0, Scroll_To_Row_Global);
            if (Scroll_To_Start)
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.Start, false);
            }
            else
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.End, false);
            }

        }

        /// <summary>
        /// Resets the filter to both kinds so direct jumps (tap, touch, go-to) can land on either
        /// kind of hit.
        /// </summary>
        public void set_navigation_to_both()
        {
            navigate_toggle_status = 1;
            AD_HOC_Switch.Source = "Nav_both.png";

        }

        /// <summary>
        /// Revalidates the entry on each change: a number counts only when it parses and lies from
        /// 1 to Number_Of_Hits_In_This_File. Text that does not parse leaves num_entered at 0,
        /// which fails the range check.
        /// </summary>
        public void Goto_Hit_Number_Changed(object o, EventArgs e)
        {
            int num_entered = 0;
            int hit_nbr_limit = Number_Of_Hits_In_This_File;

            valid_goto_number_entered = false;
            if (int.TryParse( Goto_Hit_entry.Text , out num_entered))
            {
                if (num_entered < 1 || num_entered > hit_nbr_limit)
                {
                    return;
                }
            }
            else
            {
                if (num_entered < 1 || num_entered > hit_nbr_limit)
                {
                    return;
                }
            }

            valid_goto_number_entered = true;
            valid_goto_number = num_entered;

        }

        /// <summary>
        /// Returns up to grid_row_size characters of App.File_Contents_Verbatim from idx, fewer
        /// near the file end, and sets idx_global just past them: idx 19500 in a 20000 character
        /// file gives 500 characters and idx_global 20000. Tabs, newlines and returns become single
        /// spaces, so lengths and offsets are kept.
        /// </summary>
        String Get_next_chunk_of_text(int idx)
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: Get_next_chunk_of_text\n"); }

            int extent_of_output = grid_row_size;
            if ((cLen_global - idx) < grid_row_size)
            {
                extent_of_output = cLen_global - idx;
            }

            string text_to_send = App.File_Contents_Verbatim.Substring(idx, extent_of_output);
            idx_global = idx + text_to_send.Length;

            text_to_send = System.Text.RegularExpressions.Regex.Replace(text_to_send, @"\t|\n|\r", " ");

            return text_to_send;
        }

        /// <summary>
        /// Draws the orange bar stretched over the whole canvas and the 70 by 70 hand at Slider_x
        /// and Slider_y, decoding both images from embedded resources on each paint. It also stores
        /// the canvas height in slider_height, which position_hand and
        /// position_to_a_hit_from_a_slider_pos use to convert between hit numbers and pixels.
        /// </summary>
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            int y = 0;

            Vertical_Slider_info = args.Info;
            Vertical_Slider_surface = args.Surface;

            slider_height = Vertical_Slider_info.Height;
             
            Vertical_Slider_Canvas = Vertical_Slider_surface.Canvas;
          
            string resourceID_vz = "FindWiz.Media.Vertical_Bar_Orange.png";
            string resourceID_slider_hand = "FindWiz.Media.hand-left-flesh_cropped.png";

            Assembly assembly = GetType().GetTypeInfo().Assembly;

            SKBitmap Vertical_Slider_bitmap;
            SKBitmap Vertical_Slider_hand_bitmap;


            using (System.IO.Stream stream = assembly.GetManifestResourceStream(resourceID_vz))
            {
                Vertical_Slider_bitmap = SKBitmap.Decode(stream);
            }
            using (System.IO.Stream stream = assembly.GetManifestResourceStream(resourceID_slider_hand))
            {
                Vertical_Slider_hand_bitmap = SKBitmap.Decode(stream);
            }

            SKMatrix matrix = SKMatrix.MakeIdentity();

            Vertical_Slider_Canvas.Clear();
            Vertical_Slider_Canvas.SetMatrix(matrix);

            using SKBitmap resizedBitmap_slider2 = Vertical_Slider_bitmap.Resize(Vertical_Slider_info, SKBitmapResizeMethod.Box);
            // The bar is resized to the canvas size, so both centring offsets come out as 0.
            Vertical_Slider_Canvas.DrawBitmap(resizedBitmap_slider2,
                                Vertical_Slider_info.Width / 2 - resizedBitmap_slider2.Width / 2,
                                Vertical_Slider_info.Height / 2 - resizedBitmap_slider2.Height / 2);

            
            SKImageInfo SKII2 = new SKImageInfo(Vertical_Slider_info.Width, Vertical_Slider_info.Height, Vertical_Slider_info.ColorType, Vertical_Slider_info.AlphaType, Vertical_Slider_info.ColorSpace);

            SKII2.Height = 70;
            SKII2.Width = 70;

            // The previous resized hand is disposed before the static field takes the new one.
            resizedBitmap_slider?.Dispose();
            resizedBitmap_slider = Vertical_Slider_hand_bitmap.Resize(SKII2, SKFilterQuality.High);

            // Keeps the 70 pixel hand on the bar: on a 600 pixel canvas a Slider_y of 580 is drawn
            // at 530.
            if (Slider_y < (slider_height - 70) )
            {
                y = Slider_y;
            }
            else
            {
                y = slider_height - 70;
            }

            Vertical_Slider_Canvas.DrawBitmap(resizedBitmap_slider, Slider_x, y);
            Vertical_Slider_bitmap.Dispose();
            Vertical_Slider_hand_bitmap.Dispose();
        }

        /// <summary>
        /// A touch on the bar moves the hand to the touched height and jumps to the hit at the same
        /// share of the hit total.
        /// </summary>
        protected void OnTouchEffectAction(object sender, SKTouchEventArgs args)
        {
            int x = Convert.ToInt32(Math.Floor(args.Location.X));
            int y = Convert.ToInt32(Math.Floor(args.Location.Y));

            Slider_y = y;



            set_navigation_to_both();

            position_to_a_hit_from_a_slider_pos(Slider_y);

            Vertical_Slider_canvasView.InvalidateSurface();
               
        }

        /// <summary>
        /// Converts a pixel height to a hit number with integer math: 40 hits and a touch at 300 on
        /// a 600 pixel bar give hit 20. The division needs slider_height to be nonzero, which holds
        /// once the bar has been painted. When no listed hit has the computed number, such as a
        /// touch at the very bottom giving the total itself, the current hit stays and only the
        /// scroll runs.
        /// </summary>
        private void position_to_a_hit_from_a_slider_pos(int slider_pos)
        {
            int hit_number_pos = Number_Of_Hits_In_This_File * slider_pos / slider_height;

            set_navigation_to_both();

            foreach (Hits_Sequence element in Hits_in_current_file)
            {
                if(hit_number_pos == element.Hit_Number)
                {
                    loc_global = element.Hit_File_Index;

                    Current_Hit_Number_Global = hit_number_pos + 1;
                    Locate_Previous_Hit();
                    format_a_row();
                }

            }

            View View_to_scroll_to = GetView(0, Scroll_To_Row_Global);
            if (Scroll_To_Start)
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.Start, false);
            }
            else
            {
                Text_scrollview.ScrollToAsync(View_to_scroll_to, ScrollToPosition.End, false);
            }

        }

         /// <summary>
         /// Runs the AD-HOC search for the entered term: validates it, reports how many hits will
         /// be highlighted, saves the term in Preferences under Last_ADHOC_Search and calls
         /// restart_for_AD_HOC, which goes through ad_hoc_resume because ad_hoc_reEntry is still
         /// set from entering AD-HOC mode. A failed check restores the original search state and
         /// ends the handler.
         /// </summary>
         async public void All_Done_Button_Clicked(object o, EventArgs e)
        {
            App.ad_hoc_cancel = false;
            App.AD_HOC_Mode = true;

            UserDialogs.Instance.ShowLoading("Validating the AD-HOC term and checking for overlaps with the Original Search...Please Wait.", MaskType.None);
            await Task.Delay(400);

            if (!entry_is_valid())
            {
                UserDialogs.Instance.HideLoading();
                Restore_OS_Search_Terms();
                return;
            }
            
            UserDialogs.Instance.HideLoading();

            // With 900 original and 200 AD-HOC hits and a maximum of 1000, the message reads
            // "Highlighting the first 1000 hits of 1100 Hits".
            int ad_plus_os_hits_bound = App.Number_Of_Hits_In_This_File_AD_HOC + App.Number_Of_Hits_In_This_File;
            bool exceeded_hit_count = false;
            if (ad_plus_os_hits_bound > App.Max_Hits_In_A_File)
            {
                exceeded_hit_count = true;
            }

            string Msg_for_loading = "";
            if(exceeded_hit_count)
            {
                Msg_for_loading = "Highlighting the first " + App.Max_Hits_In_A_File.ToString() + " hits of " +
                    ad_plus_os_hits_bound.ToString() + " Hits...Please Wait";
            }
            else
            {
                Msg_for_loading = "Highlighting " + ad_plus_os_hits_bound.ToString() + " Hits...Please Wait";
            }



            if (ad_plus_os_hits_bound > 0)
            {
                UserDialogs.Instance.ShowLoading(Msg_for_loading, MaskType.None);
                await Task.Delay(400);
            }

            App.Last_ADHOC_Search = App.AD_HOC_Search_Term;
            Preferences.Set("Last_ADHOC_Search", App.Last_ADHOC_Search);
            UserDialogs.Instance.HideLoading();
            await PopupNavigation.Instance.PushAsync(new Popup_For_Waiting(), true);
            App.Wait_Popup_Is_currently_Displayed = true;
            restart_for_AD_HOC();
            
        }

        /// <summary>
        /// Validates App.AD_HOC_Search_Term with the AD-HOC flag raised and App.or_relationship
        /// preserved. It returns false, after an alert or popup, for a parse error, a second term,
        /// or a zero AD-HOC hit count; the zero case also sets no_hit_found_for_ADHOC_search for
        /// Cancel_Button_Clicked. AD_HOC_Mode is turned off on each false return.
        /// </summary>
        private bool entry_is_valid()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: entry_is_valid\n"); }

            parse_and_validate_search_term pst = new parse_and_validate_search_term();
            App.validate_AD_HOC = true;
            
            bool Saved_Logic = App.or_relationship;
            string display_message_for_doc = pst.validate(App.AD_HOC_Search_Term);  // returns empty if ok

            App.or_relationship = Saved_Logic;

            App.validate_AD_HOC = false;
            if (display_message_for_doc == "")
            {
                if (App.t2_Used)
                {
                    DisplayAlert("Search: " + App.AD_HOC_Search_Term,
                                             "You can only use one term for an AD-HOC search.", "ok", " ");
                    App.AD_HOC_Mode = false;
                    return false;
                }
                if (App.Number_Of_Hits_In_This_File_AD_HOC == 0)
                {
                    DisplayAlert("Search: " + App.AD_HOC_Search_Term,
                                             "This Search Term has no hits in this file.", "ok", " ");
                    App.AD_HOC_Mode = false;
                    no_hit_found_for_ADHOC_search = true;
                    return false;
                }
            }

            if (display_message_for_doc != "")
            {
                if (display_message_for_doc == "You cannot type more than one contiguous double quote in a Search Term:")
                {
                    int quote_idx = App.double_quote_index;

                    FormattedString pst_format = new FormattedString();
                    pst_format.Spans.Add(new Span
                    { Text = "You cannot type more than one contiguous double quote in a Search Term:\n\n",
                        BackgroundColor = Color.Red, ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic
                    });

                    pst_format.Spans.Add(new Span
                    { Text = App.AD_HOC_Search_Term.Substring(0, quote_idx),
                        BackgroundColor = Color.White, ForegroundColor = Color.Black, FontSize = 20, FontAttributes = FontAttributes.Italic
                    });
                    pst_format.Spans.Add(new Span
                    { Text = App.AD_HOC_Search_Term.Substring(quote_idx, 1),
                        BackgroundColor = Color.Red, ForegroundColor = Color.White, FontSize = 20, FontAttributes = FontAttributes.Italic
                    });
                    pst_format.Spans.Add(new Span
                    { Text = App.AD_HOC_Search_Term.Substring(quote_idx + 1, App.AD_HOC_Search_Term.Length - quote_idx - 1),
                        BackgroundColor = Color.White, ForegroundColor = Color.Black, FontSize = 20, FontAttributes = FontAttributes.Italic
                    });

                    FormHelpers.FormattedPoppup(Navigation, pst_format);

                    App.AD_HOC_Mode = false;
                    return false;
                }

                DisplayAlert(App.err_message_title, display_message_for_doc, "ok", " ");
                
                App.AD_HOC_Mode = false;
                return false;
            }

            return true;

        }

        /// <summary>
        /// Hides the AD-HOC entry controls and leaves AD-HOC mode without rebuilding the grid,
        /// except after a term with no hits, when
        /// Back_To_Original_For_Cancelled_ADHOC_After_No_Hit_Search restores the original view; the
        /// flag is cleared right after that call starts.
        /// </summary>
        public async void Cancel_Button_Clicked(object o, EventArgs e)
            {
            // Back to Original...no changes
            App.ad_hoc_cancel = true;
            AD_HOC_Search.Source = "button_ad_hoc_search.png";
            App.AD_HOC_Mode = false;
            Enter_search_Term_Label.IsVisible = false;
            Clear_Search_Term_Button.IsVisible = false;
            Search_Term.IsVisible = false;
            Cancel_Button.IsVisible = false;
            All_Done_Button.IsVisible = false;
            Blue_Line.IsVisible = false;


            if(no_hit_found_for_ADHOC_search)
            {
                Back_To_Original_For_Cancelled_ADHOC_After_No_Hit_Search();
                no_hit_found_for_ADHOC_search = false;
            }
        }

        /// <summary>
        /// Sets the entry to a single blank rather than an empty string and copies that into
        /// App.AD_HOC_Search_Term.
        /// </summary>
        public async void Clear_Search_Term(object o, EventArgs e)
            {
                Search_Term.Text = " ";
                App.AD_HOC_Search_Term = Search_Term.Text;

            }

        /// <summary>
        /// Drops one blank when the text ends in two, so "ab" followed by two blanks keeps one; the
        /// stored App.AD_HOC_Search_Term is the trimmed text. Texts of one character or less pass
        /// through.
        /// </summary>
        public async void Search_term_changed(object o, EventArgs e)
        {
            string search_term_in = Search_Term.Text;

            if (search_term_in.Length > 1)
            {
                if (search_term_in.Substring(search_term_in.Length - 1, 1) == (" ") &&
                    search_term_in.Substring(search_term_in.Length - 2, 1) == (" "))
                {
                    search_term_in = search_term_in.Substring(0, search_term_in.Length - 1);
                }
            }

            Search_Term.Text = search_term_in;
                
            App.AD_HOC_Search_Term = Search_Term.Text.Trim();

        }

        /// <summary>
        /// Leaves the page: restores the original search state if AD-HOC mode was on, clears the
        /// AD-HOC flags and controls, pops the modal page and returns true so the default back
        /// handling does not run as well.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            AD_HOC_Search.Source = "button_ad_hoc_search.png";
            if (App.AD_HOC_Mode)
            {
                Restore_OS_Search_Terms();
            }

            App.AD_HOC_Mode = false;
            App.ad_hoc_reEntry = false;
            App.ad_hoc_cancel = false; ;

            Enter_search_Term_Label.IsVisible = false;
            Clear_Search_Term_Button.IsVisible = false;
            Search_Term.IsVisible = false;
            Cancel_Button.IsVisible = false;
            All_Done_Button.IsVisible = false;
            Blue_Line.IsVisible = false;
            Application.Current.MainPage.Navigation.PopModalAsync();
            return true;
        }

        /// <summary>
        /// Resets state and rebuilds the page for the current mode. ad_hoc_reEntry and
        /// ad_hoc_cancel choose between restoring the original terms and running ad_hoc_resume;
        /// then the term for the heading is chosen, the hit total capped, the headings rewritten,
        /// and, unless ad_hoc_reEntry is still set, the grid rebuilt by Find_Next_Hit_Looper. It
        /// ends by redrawing the bar and closing the loading dialog and waiting popup.
        /// </summary>
        private void restart_for_AD_HOC()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: restart_for_AD_HOC\n"); }

            Enter_search_Term_Label.IsVisible = false;
            Clear_Search_Term_Button.IsVisible = false;
            Search_Term.IsVisible = false;
            Cancel_Button.IsVisible = false;
            All_Done_Button.IsVisible = false;
            Blue_Line.IsVisible = false;
            initialise_Globals();
            Search_Term.Text = App.Last_ADHOC_Search;
            App.coming_from_scan_a_file = true;
            // The search text is lower-cased unless App.Cbox4_Status is set, in which case the
            // file text is used as it is.
            if (App.Cbox4_Status == false)
            {
                App.text_global_for_Search = App.File_Contents_For_Scanning.ToLower();
            }
            else
            {
                App.text_global_for_Search = App.File_Contents_For_Scanning;
            }

            // Starts from the original total; ad_hoc_resume below may add the AD-HOC count before
            // the cap is applied.
            Number_Of_Hits_In_This_File = App.Number_Of_Hits_In_This_File;

            // With ad_hoc_cancel the original terms come back and both flags clear, so the
            // original-only rebuild below runs. Without it ad_hoc_resume builds the interleaved
            // grid, and reEntry is set again so that rebuild is skipped.
            if (App.ad_hoc_reEntry == true)
            {
                if (App.ad_hoc_cancel == true)
                {
                    App.AD_HOC_Mode = false;
                    App.ad_hoc_reEntry = false;
                    App.ad_hoc_cancel = false;
                    Restore_OS_Search_Terms();
                }
                else
                {
                    App.AD_HOC_Mode = true;
                    ad_hoc_resume();   // this gets the new hits
                    App.ad_hoc_reEntry = true;    // allow good parse when clicked later
                }
            }

            // Outside AD-HOC mode the interleave turn goes back to the original terms.
            if (!App.AD_HOC_Mode)
            {
                OS_Turn = true;
            }

            App.search_called_from_scan_a_file = true;
            // With an OR relationship the term that produced the hit is used; otherwise term 2
            // when term 1 is negated, else term 1. The chosen term is shown as the Original Term
            // in the heading.
            if (App.or_relationship)
            {
                App.scan_a_file_term_to_use = App.last_term_used;  // set to the term used to find the hit
            }
            else
            {
                if (App.t1_is_neg)
                {
                    App.scan_a_file_term_to_use = 2;
                }
                else
                {
                    App.scan_a_file_term_to_use = 1;
                }
            }

            if (App.scan_a_file_term_to_use == 1)
            {
                App.Last_Search_Term_Used = App.Search_Term1;
            }
            else
            {
                App.Last_Search_Term_Used = App.Search_Term2;
            }

            // A total of 1500 with a maximum of 1000 is shown and navigated as 1000.
            if (Number_Of_Hits_In_This_File > App.Max_Hits_In_A_File)
            {
                Number_Of_Hits_In_This_File = App.Max_Hits_In_A_File;
            }

            FormattedString Heading_format = new FormattedString();
            Heading_format.Spans.Add(new Span { Text = "File Size: ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
            // Drops the first 11 characters of App.Size_OF_File_Path_For_Scanning, which must
            // therefore be at least 11 characters long.
            Heading_format.Spans.Add(new Span
            {
                Text = App.Size_OF_File_Path_For_Scanning.Substring(11, App.Size_OF_File_Path_For_Scanning.Length - 11),
                BackgroundColor = Color.Black, ForegroundColor = Color.White, FontSize = 16, FontAttributes = FontAttributes.Italic
            });

            Hit_Heading.FormattedText = Heading_format;


            FormattedString Heading_format2 = new FormattedString();
            Heading_format2.Spans.Add(new Span { Text = "Hit ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
            Heading_format2.Spans.Add(new Span { Text = (Current_Hit_Number_Global+ 1).ToString(), BackgroundColor = Color.Black, ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic });
            Heading_format2.Spans.Add(new Span { Text = " of ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 18, FontAttributes = FontAttributes.Italic });
            Heading_format2.Spans.Add(new Span { Text = Number_Of_Hits_In_This_File.ToString(), BackgroundColor = Color.Black, ForegroundColor = Color.White, FontSize = 18, FontAttributes = FontAttributes.Italic });

            Hit_Heading2.FormattedText = Heading_format2;

            string Path_line = App.File_Path_For_Scanning;

            FormattedString Heading2_format = new FormattedString();

            Heading2_format.Spans.Add(new Span { Text = "File Path: ", BackgroundColor = Color.Black, ForegroundColor = Color.Orange, FontSize = 17, FontAttributes = FontAttributes.Italic });
            Heading2_format.Spans.Add(new Span { Text = Path_line, BackgroundColor = Color.Black, ForegroundColor = Color.LightYellow, FontSize = 17, FontAttributes = FontAttributes.Italic });

            if (!App.AD_HOC_Mode)
            {
                Terms_Heading = " Original Term: ";
                Heading2_format.Spans.Add(new Span { Text = Terms_Heading + " ", ForegroundColor = Color.Yellow, BackgroundColor = Color.Blue, FontSize = 15, FontAttributes = FontAttributes.Italic });
                Heading2_format.Spans.Add(new Span { Text = App.Last_Search_Term_Used + " ", ForegroundColor = Color.LawnGreen, BackgroundColor = Color.Black, FontSize = 15, FontAttributes = FontAttributes.Italic });

            }
            else
            {
                // The AD-HOC term is parsed again so the live fields hold it for the recount; the
                // counts appear in brackets after each term.
                parse_and_validate_search_term pst1 = new parse_and_validate_search_term();

                App.validate_AD_HOC = true;
                bool bool_save = App.or_relationship;
                pst1.validate(App.AD_HOC_Search_Term);
                App.or_relationship = bool_save;
                App.validate_AD_HOC = false;

                Count_The_Hits_AD_HOC(App.text_global_for_Search);

                string Terms_Heading1 = " Original Term: ";
                string Term1 = App.Last_Search_Term_Used_OS;
                string Term1_hits = " (" + App.Number_Of_Hits_In_This_File_OS.ToString() + ") ";

                string Terms_Heading2 = " AD-HOC Term: ";
                string Term2 = App.AD_HOC_Search_Term;
                string Term2_hits = " (" + App.Number_Of_Hits_In_This_File_AD_HOC.ToString() + ")";


                Heading2_format.Spans.Add(new Span { Text = Terms_Heading1 + " ", ForegroundColor = Color.Yellow,
                    BackgroundColor = Color.Blue, FontSize = 15, FontAttributes = FontAttributes.Italic });
                Heading2_format.Spans.Add(new Span { Text = Term1 + " ", ForegroundColor = Color.LawnGreen,
                    BackgroundColor = Color.Black, FontSize = 15, FontAttributes = FontAttributes.Italic });
                Heading2_format.Spans.Add(new Span { Text = Term1_hits + " ", ForegroundColor = Color.White,
                    BackgroundColor = Color.Black, FontSize = 15, FontAttributes = FontAttributes.Italic });
                Heading2_format.Spans.Add(new Span { Text = Terms_Heading2 + " ", ForegroundColor = Color.Yellow,
                    BackgroundColor = Color.Blue, FontSize = 15, FontAttributes = FontAttributes.Italic });
                Heading2_format.Spans.Add(new Span { Text = Term2 + " ", ForegroundColor = Color.Yellow,
                    BackgroundColor = Color.Black, FontSize = 15, FontAttributes = FontAttributes.Italic });
                Heading2_format.Spans.Add(new Span { Text = Term2_hits + " ", ForegroundColor = Color.White,
                    BackgroundColor = Color.Black, FontSize = 15, FontAttributes = FontAttributes.Italic });
            }

            Screen_File_Path.FormattedText = Heading2_format;

            //this condition prevents a reconstruct of the table if the cancel follows the back key button
            if (!App.ad_hoc_reEntry)
            {
                // Original-only rebuild: the hit list and grid are emptied before
                // Find_Next_Hit_Looper loads the hits again from the file start.
                Hits_in_current_file.Clear();
                Text_grid.Children.Clear();
                Text_grid.RowDefinitions = new RowDefinitionCollection();
                Text_grid.ColumnDefinitions = new ColumnDefinitionCollection();
                Find_Next_Hit_Looper();
            }

            // The navigation filter switch is shown only in AD-HOC mode, where the filter has an
            // effect.
            if (!App.AD_HOC_Mode)
            {
                AD_HOC_Switch.IsVisible = false;
            }
            else
            {
                AD_HOC_Switch.IsVisible = true;
            }

            Vertical_Slider_canvasView.InvalidateSurface();
            UserDialogs.Instance.HideLoading();
            // The waiting popup is popped unless this was a cancel with no popup on screen; both
            // flags are then cleared for the next run.
            if (!App.ad_hoc_cancel || App.Wait_Popup_Is_currently_Displayed)
            {
                PopupNavigation.Instance.PopAsync(true);
            }
            App.ad_hoc_cancel = false;
            App.Wait_Popup_Is_currently_Displayed = false;
        }

        /// <summary>
        /// Resets the per-load state: hit numbering starts at -1, rows at 0, wrap and looper flags
        /// off, the filter back to both kinds. It clears neither Hits_in_current_file nor
        /// Text_grid; callers empty those before reloading.
        /// </summary>
        private void initialise_Globals()
        {
            if (App.Trace_Functions) { Console.WriteLine(">>>>FUNCTION RUNNING: initialise_Globals\n"); }

            idx_global = 0;
            Row_count = 0;
            cLen_global = App.File_Contents_For_Scanning.Length;
            loc_global = 0;
            Last_loc_global = 0;
            highest_hit_number = -1;
            next_search_start_index = 0;
            grid_row_size = 1000;
            AD_HOC_Old_Term = "";
            box_height = 500;
            existing_row_global = 0;
            existing_row_start_index = 0;
            existing_row_end_index = 0;
            is_already_displayed = false;
            Current_Hit_Number_Global = 0;
            exists_in_an_existing_row = false;
            current_hit_start_text = 0;
            pos_offset = 200;
            last_row_formatted = 0;
            cummulative_text_loaded_to_the_grid = 0;
            going_backwards = false;
            // slider_height stays 0 until the next paint sets it from the canvas.
            slider_height = 0;
            Slider_x = 1;
            Slider_y = 0;
            Skia_Initialized = false;
            wrap_forward = false;
            wrap_backward = false;
            looper_cycling = false;
            valid_goto_number_entered = false;
            valid_goto_number = 0;
            Number_Of_Hits_In_This_File = 0;
            OS_Turn = true;
            Terms_Heading = "";
            navigate_toggle_status = 1;
            hit_found = false;
        }
    }
}
