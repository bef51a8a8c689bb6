/*
 * Drives a settings page whose checkbox-style buttons and three numeric entries read and write
 * static option fields on App, saving each change to Xamarin.Essentials Preferences under a key
 * with the same name as the field. The constructor calls custom_init to paint every button from
 * the current App flags, then sets the label of the Select All button from how many file types are
 * already on. After that, each tap handler flips one App flag, swaps the button image and saves
 * the flag. File-type taps are routed through if_OK_to_turn_on, which keeps the box 9 and box 10
 * types exclusive of all other file types. The entry handlers range-check typed values and store
 * them only when they are valid.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace FindWiz
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SearchOptions : ContentPage
    {
        /// <summary>
        /// Tracks which action the Select All button will take next: true means the next tap clears
        /// the file types. It lives only on this page instance and is not saved; the constructor
        /// recomputes it from Count_Of_File_Types_Selected each time the page is built.
        /// </summary>
        private bool SelAll_Status;

        /// <summary>
        /// Builds the page, applies the background colour chosen elsewhere, and syncs every control
        /// to the shared App state before the Select All label is decided.
        /// </summary>
        public SearchOptions()
        {
            InitializeComponent();
            Exit_Hint.Text = "Use ⊲ Key\nTo Exit";
            this.BackgroundColor = App.User_Picked_Background;
            // Must run after InitializeComponent, because it writes to the named controls that the
            // XAML creates.
            custom_init();

            OptionsHeading.Text = "Please select your\nSearch Options";

            // Starts in Select mode only when no counted file type is on. One type on, including
            // box 9 or box 10 alone, starts it in UnSelect mode. The smaller font is set only in
            // this branch.
            if (Count_Of_File_Types_Selected() == 0)
            {
                SelAll.FontSize = 12;
                SelAll_Status = false;
                SelAll.Text = "Select All File Types\n(Except PDF/EPub)";
            }
            else
            {
                SelAll_Status = true;
                SelAll.Text = "UnSelect All\nFile Types";
            }

            Cbox1.Text = "Click to search\nSubfolders";
            Cbox4.Text = "Click for a case\nsensitive search";
        }

        /// <summary>
        /// Opens the help page for this screen without animation. The flag is set before the push
        /// so other code can tell the navigation away is deliberate.
        /// </summary>
        async void ToolbarItem_Option1_Clicked(object sender, EventArgs e)
        {
            App.dont_back_out_of_this_page = true;
            await Navigation.PushAsync(new Documentation_for_Options_Screen(), false);
        }

        /// <summary>
        /// Copies the stored App state onto the controls. Each of the 18 flags picks between the
        /// checked image and an unchecked image. Boxes 1 and 4 use a different unchecked image from
        /// the rest, and the toggle handlers for those two boxes use that same image.
        /// </summary>
        public void custom_init()
        {
            App.backspace_count = 1; // reset code for backspacing off main screen

            if (App.Cbox1_Status)
                Cbox1.ImageSource = "Check_Ok_icon.png";
            else
                Cbox1.ImageSource = "Box_Unchecked32_TABbar_Blue.png";

            if (App.Cbox2_Status)
                Cbox2.ImageSource = "Check_Ok_icon.png";
            else
                Cbox2.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox3_Status)
                Cbox3.ImageSource = "Check_Ok_icon.png";
            else
                Cbox3.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox4_Status)
                Cbox4.ImageSource = "Check_Ok_icon.png";
            else
                Cbox4.ImageSource = "Box_Unchecked32_TABbar_Blue.png";

            if (App.Cbox5_Status)
                Cbox5.ImageSource = "Check_Ok_icon.png";
            else
                Cbox5.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox6_Status)
                Cbox6.ImageSource = "Check_Ok_icon.png";
            else
                Cbox6.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox7_Status)
                Cbox7.ImageSource = "Check_Ok_icon.png";
            else
                Cbox7.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox8_Status)
                Cbox8.ImageSource = "Check_Ok_icon.png";
            else
                Cbox8.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox9_Status)
                Cbox9.ImageSource = "Check_Ok_icon.png";
            else
                Cbox9.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox10_Status)
                Cbox10.ImageSource = "Check_Ok_icon.png";
            else
                Cbox10.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox11_Status)
                Cbox11.ImageSource = "Check_Ok_icon.png";
            else
                Cbox11.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox12_Status)
                Cbox12.ImageSource = "Check_Ok_icon.png";
            else
                Cbox12.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox13_Status)
                Cbox13.ImageSource = "Check_Ok_icon.png";
            else
                Cbox13.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox14_Status)
                Cbox14.ImageSource = "Check_Ok_icon.png";
            else
                Cbox14.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox15_Status)
                Cbox15.ImageSource = "Check_Ok_icon.png";
            else
                Cbox15.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox16_Status)
                Cbox16.ImageSource = "Check_Ok_icon.png";
            else
                Cbox16.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox17_Status)
                Cbox17.ImageSource = "Check_Ok_icon.png";
            else
                Cbox17.ImageSource = "Box_Unchecked32_White.png";

            if (App.Cbox18_Status)
                Cbox18.ImageSource = "Check_Ok_icon.png";
            else
                Cbox18.ImageSource = "Box_Unchecked32_White.png";

            // The three numeric entries are filled from the current App values, so they show what
            // the Changed handlers last stored.
            Hits_Context_Lenght.Text = App.hit_context_lenght.ToString();
            Wildcard_Lenght.Text = App.Wildcard_lenght.ToString();
            Max_Hits_In_A_File.Text = App.Max_Hits_In_A_File.ToString();
        }

        /// <summary>
        /// Flips the mode first and then relabels the button, so the label always names the action
        /// the next tap will take. When the mode was true, it clears the file types and the label
        /// becomes the select text.
        /// </summary>
        public void SelAll_Clicked(object o, EventArgs e)
        {
            if (SelAll_Status == true)
            {
                SelAll_Status = false; 
                SelAll.Text = "Select All File Types\n(Except PDF/EPub)";
                UnSelect_all_file_types();
            }
            else
            {
                SelAll_Status = true;
                SelAll.Text = "UnSelect All\nFile Types";
                Select_all_file_types();
            }
        }

        /// <summary>
        /// Sets a fixed set of 12 file types on and leaves boxes 9 and 10 off. This writes App
        /// flags and Preferences directly, so the if_OK_to_turn_on exclusivity check is not applied
        /// here.
        /// </summary>
        private void Select_all_file_types()
        {
            // Clearing first turns off boxes 9 and 10, which this method never sets again. Without
            // this step, a box that was already on would stay on beside the 12 types set below.
            // That would break the rule that box 9 or 10 must stand alone.
            UnSelect_all_file_types();

            Cbox2.ImageSource = "Check_Ok_icon.png";
            App.Cbox2_Status = true;
            Preferences.Set("Cbox2_Status", App.Cbox2_Status);

            Cbox3.ImageSource = "Check_Ok_icon.png";
            App.Cbox3_Status = true;
            Preferences.Set("Cbox3_Status", App.Cbox3_Status);

            Cbox5.ImageSource = "Check_Ok_icon.png";
            App.Cbox5_Status = true;
            Preferences.Set("Cbox5_Status", App.Cbox5_Status);

            Cbox6.ImageSource = "Check_Ok_icon.png";
            App.Cbox6_Status = true;
            Preferences.Set("Cbox6_Status", App.Cbox6_Status);

            Cbox7.ImageSource = "Check_Ok_icon.png";
            App.Cbox7_Status = true;
            Preferences.Set("Cbox7_Status", App.Cbox7_Status);

            Cbox8.ImageSource = "Check_Ok_icon.png";
            App.Cbox8_Status = true;
            Preferences.Set("Cbox8_Status", App.Cbox8_Status);

            Cbox11.ImageSource = "Check_Ok_icon.png";
            App.Cbox11_Status = true;
            Preferences.Set("Cbox11_Status", App.Cbox11_Status);

            Cbox12.ImageSource = "Check_Ok_icon.png";
            App.Cbox12_Status = true;
            Preferences.Set("Cbox12_Status", App.Cbox12_Status);

            Cbox13.ImageSource = "Check_Ok_icon.png";
            App.Cbox13_Status = true;
            Preferences.Set("Cbox13_Status", App.Cbox13_Status);

            Cbox14.ImageSource = "Check_Ok_icon.png";
            App.Cbox14_Status = true;
            Preferences.Set("Cbox14_Status", App.Cbox14_Status);

            Cbox15.ImageSource = "Check_Ok_icon.png";
            App.Cbox15_Status = true;
            Preferences.Set("Cbox15_Status", App.Cbox15_Status);

            Cbox17.ImageSource = "Check_Ok_icon.png";
            App.Cbox17_Status = true;
            Preferences.Set("Cbox17_Status", App.Cbox17_Status);
        }

        /// <summary>
        /// Turns off all 14 file types that Count_Of_File_Types_Selected counts, so the count is 0
        /// afterwards. Boxes 1, 4, 16 and 18 are left untouched. Each box gets the same three
        /// steps: set the image, set the App flag, then save the flag.
        /// </summary>
        private void UnSelect_all_file_types()
        {
            Cbox2.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox2_Status = false;
            Preferences.Set("Cbox2_Status", App.Cbox2_Status);

            Cbox3.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox3_Status = false;
            Preferences.Set("Cbox3_Status", App.Cbox3_Status);

            Cbox5.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox5_Status = false;
            Preferences.Set("Cbox5_Status", App.Cbox5_Status);

            Cbox6.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox6_Status = false;
            Preferences.Set("Cbox6_Status", App.Cbox6_Status);

            Cbox7.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox7_Status = false;
            Preferences.Set("Cbox7_Status", App.Cbox7_Status);

            Cbox8.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox8_Status = false;
            Preferences.Set("Cbox8_Status", App.Cbox8_Status);

            // Boxes 9 and 10 are cleared here even though Select_all_file_types never sets them.
            // This is what lets the select-all path begin from a state where no type is exclusive.
            Cbox9.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox9_Status = false;
            Preferences.Set("Cbox9_Status", App.Cbox9_Status);

            Cbox10.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox10_Status = false;
            Preferences.Set("Cbox10_Status", App.Cbox10_Status);

            Cbox11.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox11_Status = false;
            Preferences.Set("Cbox11_Status", App.Cbox11_Status);

            Cbox12.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox12_Status = false;
            Preferences.Set("Cbox12_Status", App.Cbox12_Status);

            Cbox13.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox13_Status = false;
            Preferences.Set("Cbox13_Status", App.Cbox13_Status);

            Cbox14.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox14_Status = false;
            Preferences.Set("Cbox14_Status", App.Cbox14_Status);

            Cbox15.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox15_Status = false;
            Preferences.Set("Cbox15_Status", App.Cbox15_Status);

            Cbox17.ImageSource = "Box_Unchecked32_White.png";
            App.Cbox17_Status = false;
            Preferences.Set("Cbox17_Status", App.Cbox17_Status);
        }


        /// <summary>
        /// Toggles box 1, the subfolder option named in the constructor's text. It is not a file
        /// type, so it is neither counted nor checked for exclusivity.
        /// </summary>
        public void Cbox1_Checked (object o, EventArgs e)
        {

            if (App.Cbox1_Status == true)
            {
                Cbox1.ImageSource = "Box_Unchecked32_TABbar_Blue.png";
                App.Cbox1_Status = false;
                Preferences.Set("Cbox1_Status", App.Cbox1_Status);
            }
            else
            {
                Cbox1.ImageSource = "Check_Ok_icon.png";
                App.Cbox1_Status = true;
                Preferences.Set("Cbox1_Status", App.Cbox1_Status);
            }
        }

        

/// <summary>
/// Every file-type handler follows this pattern: turning a box off always succeeds, while turning
/// it on first asks if_OK_to_turn_on with the box number. When the answer is false, the image, the
/// flag and the stored preference all stay as they were.
/// </summary>
public void Cbox2_Checked (object o, EventArgs e)
        {
            if (App.Cbox2_Status == true)
            {
                Cbox2.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox2_Status = false;
                Preferences.Set("Cbox2_Status", App.Cbox2_Status);
            }
            else
            {
                // A refusal here leaves nothing changed. The alert comes from if_OK_to_turn_on,
                // not from this handler.
                if (if_OK_to_turn_on(2) == true)
                {
                    Cbox2.ImageSource = "Check_Ok_icon.png";
                    App.Cbox2_Status = true;
                    Preferences.Set("Cbox2_Status", App.Cbox2_Status);
                }
            }
        }

public void Cbox3_Checked (object o, EventArgs e)
        {

            if (App.Cbox3_Status == true)
            {
                Cbox3.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox3_Status = false;
                Preferences.Set("Cbox3_Status", App.Cbox3_Status);
            }
            else
            {
                if (if_OK_to_turn_on(3) == true)
                {
                    Cbox3.ImageSource = "Check_Ok_icon.png";
                    App.Cbox3_Status = true;
                    Preferences.Set("Cbox3_Status", App.Cbox3_Status);
                }
            }
        }

/// <summary>
/// Toggles box 4, the case-sensitivity option. Like box 1, it has no exclusivity check and uses the
/// blue unchecked image.
/// </summary>
public void Cbox4_Checked (object o, EventArgs e)
        {

            if (App.Cbox4_Status == true)
            {
                Cbox4.ImageSource = "Box_Unchecked32_TABbar_Blue.png";
                App.Cbox4_Status = false;
                Preferences.Set("Cbox4_Status", App.Cbox4_Status);
            }
                
            else
            {
                Cbox4.ImageSource = "Check_Ok_icon.png";
                App.Cbox4_Status = true;
                Preferences.Set("Cbox4_Status", App.Cbox4_Status);
            }
        }

/// <summary>
/// Same pattern as the box 2 handler: turn off freely, turn on only with permission. Box 5 is
/// counted as a file type, so it is checked through the default case.
/// </summary>
public void Cbox5_Checked(object o, EventArgs e)
        {

            if (App.Cbox5_Status == true)
            {
                Cbox5.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox5_Status = false;
                Preferences.Set("Cbox5_Status", App.Cbox5_Status);
            }
            
            else
            {
                if (if_OK_to_turn_on(5) == true)
                {
                    Cbox5.ImageSource = "Check_Ok_icon.png";
                    App.Cbox5_Status = true;
                    Preferences.Set("Cbox5_Status", App.Cbox5_Status);
                }
            }
        }

    public void Cbox6_Checked(object o, EventArgs e)
        {
            if (App.Cbox6_Status == true)
            {
                Cbox6.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox6_Status = false;
                Preferences.Set("Cbox6_Status", App.Cbox6_Status);
            }
            else
            {
                if (if_OK_to_turn_on(6) == true)
                {
                    Cbox6.ImageSource = "Check_Ok_icon.png";
                    App.Cbox6_Status = true;
                    Preferences.Set("Cbox6_Status", App.Cbox6_Status);
                }
            }
        }

        public void Cbox7_Checked(object o, EventArgs e)
        {
            if (App.Cbox7_Status == true)
            {
                Cbox7.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox7_Status = false;
                Preferences.Set("Cbox7_Status", App.Cbox7_Status);
            }
            
            else
            {
                if (if_OK_to_turn_on(7) == true)
                {
                    Cbox7.ImageSource = "Check_Ok_icon.png";
                    App.Cbox7_Status = true;
                    Preferences.Set("Cbox7_Status", App.Cbox7_Status);
                }
            }
        }

    public void Cbox8_Checked(object o, EventArgs e)
        {
            if (App.Cbox8_Status == true)
            {
                Cbox8.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox8_Status = false;
                Preferences.Set("Cbox8_Status", App.Cbox8_Status);
            }
            else
            {
                if (if_OK_to_turn_on(8) == true)
                {
                    Cbox8.ImageSource = "Check_Ok_icon.png";
                    App.Cbox8_Status = true;
                    Preferences.Set("Cbox8_Status", App.Cbox8_Status);
                }
            }
        }

/// <summary>
/// Box 9 can be turned on only when no other counted type is on. Its own flag is still false at
/// this point, so it does not count against itself.
/// </summary>
public void Cbox9_Checked (object o, EventArgs e)
        {
            if (App.Cbox9_Status == true)
            {
                Cbox9.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox9_Status = false;
                Preferences.Set("Cbox9_Status", App.Cbox9_Status);
            }
            else
            {
                // Passes 9, which selects the stricter case that demands a count of zero, not the
                // default case.
                if (if_OK_to_turn_on(9) == true)
                {
                    Cbox9.ImageSource = "Check_Ok_icon.png";
                    App.Cbox9_Status = true;
                    Preferences.Set("Cbox9_Status", App.Cbox9_Status);
                }
            }
        }

    /// <summary>
    /// Box 10 follows the same rule as box 9. If box 9 is already on, the count is 1 and box 10 is
    /// refused, so the two can never both be on through these handlers.
    /// </summary>
    public void Cbox10_Checked(object o, EventArgs e)
        {

            if (App.Cbox10_Status == true)
            {
                Cbox10.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox10_Status = false;
                Preferences.Set("Cbox10_Status", App.Cbox10_Status);
            }
            else
            {
                // Passes 10, which selects the stricter case that demands a count of zero.
                if (if_OK_to_turn_on(10) == true)
                {
                    Cbox10.ImageSource = "Check_Ok_icon.png";
                    App.Cbox10_Status = true;
                    Preferences.Set("Cbox10_Status", App.Cbox10_Status);
                }
            }
        }

    public void Cbox11_Checked(object o, EventArgs e)
        {
            if (App.Cbox11_Status == true)
            {
                Cbox11.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox11_Status = false;
                Preferences.Set("Cbox11_Status", App.Cbox11_Status);
            }
            else
            {
                if (if_OK_to_turn_on(11) == true)
                {
                    Cbox11.ImageSource = "Check_Ok_icon.png";
                    App.Cbox11_Status = true;
                    Preferences.Set("Cbox11_Status", App.Cbox11_Status);
                }
            }
        }

    public void Cbox12_Checked(object o, EventArgs e)
        {
            if (App.Cbox12_Status == true)
            {
                Cbox12.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox12_Status = false;
                Preferences.Set("Cbox12_Status", App.Cbox12_Status);
            }
            else
            {
                if (if_OK_to_turn_on(12) == true)
                {
                    Cbox12.ImageSource = "Check_Ok_icon.png";
                    App.Cbox12_Status = true;
                    Preferences.Set("Cbox12_Status", App.Cbox12_Status);
                }
            }
        }

    public void Cbox13_Checked(object o, EventArgs e)
        {
            if (App.Cbox13_Status == true)
            {
                Cbox13.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox13_Status = false;
                Preferences.Set("Cbox13_Status", App.Cbox13_Status);
            }
            else
            {
                if (if_OK_to_turn_on(13) == true)
                {
                    Cbox13.ImageSource = "Check_Ok_icon.png";
                    App.Cbox13_Status = true;
                    Preferences.Set("Cbox13_Status", App.Cbox13_Status);
                }
            }
        }

    public void Cbox14_Checked(object o, EventArgs e)
        {
            if (App.Cbox14_Status == true)
            {
                Cbox14.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox14_Status = false;
                Preferences.Set("Cbox14_Status", App.Cbox14_Status);
            }
            else
            {
                if (if_OK_to_turn_on(14) == true)
                {
                    Cbox14.ImageSource = "Check_Ok_icon.png";
                    App.Cbox14_Status = true;
                    Preferences.Set("Cbox14_Status", App.Cbox14_Status);
                }
            }
        }

    public void Cbox15_Checked(object o, EventArgs e)
        {
            if (App.Cbox15_Status == true)
            {
                Cbox15.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox15_Status = false;
                Preferences.Set("Cbox15_Status", App.Cbox15_Status);
            }
            else
            {
                if (if_OK_to_turn_on(15) == true)
                {
                    Cbox15.ImageSource = "Check_Ok_icon.png";
                    App.Cbox15_Status = true;
                    Preferences.Set("Cbox15_Status", App.Cbox15_Status);
                }
            }
        }


        public void Cbox17_Checked(object o, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles box 16 with no exclusivity check. Box 16 is not among the counted file types,
        /// and neither select-all nor unselect-all touches it.
        /// </summary>
        public void Cbox16_Checked(object o, EventArgs e)
        {
            if (App.Cbox16_Status == true)
            {
                Cbox16.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox16_Status = false;
                Preferences.Set("Cbox16_Status", App.Cbox16_Status);
            }
            else
            {
                Cbox16.ImageSource = "Check_Ok_icon.png";
                App.Cbox16_Status = true;
                Preferences.Set("Cbox16_Status", App.Cbox16_Status);
            }
        }

        /// <summary>
        /// Toggles box 18, but only when App.check_for_premium_version returns true. Otherwise the
        /// flag stays as it was.
        /// </summary>
        public void Cbox18_Checked(object o, EventArgs e)
        {
            // The alert quotes App.App_Price and is not awaited. The method returns at once while
            // the alert is still on screen, leaving the flag, the image and the preference
            // unchanged.
            if (App.check_for_premium_version() == false)
            {
                DisplayAlert("PREMIUM FEATURE ONLY:", "This feature plus the other features listed on the main screen Menu are available for the nominal registration fee of $" + App.App_Price + " USD.\n\nPlease click the About screen to register for the Premium version.", "ok", " ");
                return;
            }
            // Reached only after the version check passes, so the toggle below behaves like the
            // one for box 16.
            if (App.Cbox18_Status == true)
            {
                Cbox18.ImageSource = "Box_Unchecked32_White.png";
                App.Cbox18_Status = false;
                Preferences.Set("Cbox18_Status", App.Cbox18_Status);
            }
            else
            {
                Cbox18.ImageSource = "Check_Ok_icon.png";
                App.Cbox18_Status = true;
                Preferences.Set("Cbox18_Status", App.Cbox18_Status);
            }
        }

        /// <summary>
        /// Decides whether the file-type box numbered by source may be turned on, and shows an
        /// alert explaining any refusal. Callers use it only for the on direction, so the box being
        /// asked about is always off here. The alerts are started and not awaited, so the false
        /// result reaches the caller at once.
        /// </summary>
        public bool if_OK_to_turn_on(int source)
        {
            // Boxes 9 and 10 need an empty selection. Every other number takes the default path,
            // where only those two exclusive boxes can block it.
            switch (source)
            {
                // Example: if boxes 2 and 3 are on, the count is 2, so box 9 is refused and its
                // flag stays false.
                case 9:
                    if (Count_Of_File_Types_Selected() == 0)
                        {
                            return true;
                        }
                    else
                    {
                        DisplayAlert(" ", "You must not select any other file types to search when searching PDF files.", "ok", " ");
                        return false;
                    }

                // This check also stops box 10 while box 9 is on, because box 9 is included in the
                // count.
                case 10:
                    if (Count_Of_File_Types_Selected() == 0)
                    {
                        return true;
                    }
                    else
                    {
                        DisplayAlert(" ", "You must not select any other file types to search when searching EPUB files.", "ok", " ");
                        return false;
                    }

                // For numbers other than 9 and 10, the box is blocked only while box 9 or box 10
                // is on. The box 9 check comes first, so if both were on, the box 9 message is the
                // one shown.
                default:
                    if (App.Cbox9_Status == true)
                    {
                        DisplayAlert(" ", "Unselect PDF files if you wish to search any other file types.", "ok", " ");
                        return false;
                    }
                    if (App.Cbox10_Status == true)
                    {
                        DisplayAlert(" ", "Unselect EPUB files if you wish to search any other file types.", "ok", " ");
                        return false;
                    }
                    return true;
            }
        }

        /// <summary>
        /// Counts how many of the 14 file-type flags are true, from 0 to 14. Boxes 1, 4, 16 and 18
        /// are not included. The result sets the initial Select All mode and the box 9 and box 10
        /// check. Box 17 is counted even though its tap handler does nothing, so it can only become
        /// true through select-all or earlier stored state.
        /// </summary>
        public int Count_Of_File_Types_Selected ()
        {
            int counter=0;

            if (App.Cbox2_Status == true) // TXT
                counter++;
            if (App.Cbox3_Status == true) // DOC
                counter++;
            if (App.Cbox5_Status == true) // DOCX
                counter++;
            if (App.Cbox6_Status == true) // XLS
                counter++;
            if (App.Cbox7_Status == true) // XLSX
                counter++;
            if (App.Cbox8_Status == true) // RTF
                counter++;
            if (App.Cbox9_Status == true) // PDF
                counter++;
            if (App.Cbox10_Status == true) // EPUB
                counter++;
            if (App.Cbox11_Status == true)  // ODT
                counter++;
            if (App.Cbox12_Status == true)  // ODS
                counter++;

            if (App.Cbox13_Status == true)  // PPTX
                counter++;
            if (App.Cbox14_Status == true)  // PPT
                counter++;
            if (App.Cbox15_Status == true)  // HTML
                counter++;

            if (App.Cbox17_Status == true)  // XPS
                counter++;

            return counter;
        }


        public void File_Select_Scroll_Complete (object o, EventArgs e)
        {

        }

        /// <summary>
        /// Validates the typed context length and applies it on each change. The error label is
        /// cleared first, so an old message disappears once the text becomes valid.
        /// </summary>
        public void Hits_Context_Lenght_Changed(object o, EventArgs e)
        {
            int Result = 0;

            Hits_Context_Lenght_error_message.Text = "";

            // Text that does not parse, including an empty entry, shows the numeric error and
            // returns. Both App and Preferences keep their previous value.
            if (int.TryParse(Hits_Context_Lenght.Text, out Result))
            {
                // Values outside 100 to 360 inclusive are shown as an error and not stored. The
                // entry still shows the rejected text, while App keeps the last valid value.
                if (Result < 100 || Result > 360)
                {
                    Hits_Context_Lenght_error_message.Text = "This value must be 100 to 360";
                    return;
                }
            }
            else
            {
                Hits_Context_Lenght_error_message.Text = "Please enter a Numeric Digit";
                return;
            }

            // Values are stored only once both the parse and the range check have passed.
            App.hit_context_lenght = Result;
            // This is integer arithmetic applied left to right, so the division truncates. For
            // 100: 200/50=4, and 4*20 gives 80. For 360: 720/50=14, and 14*20 gives 280. For 125
            // and for 130, both give 5*20=100, so the height changes only in steps of 20.
            App.required_grid_row_height = App.hit_context_lenght * 2 / 50 * 20;

            // Both the length and the derived row height are saved, so they stay consistent with
            // each other when read back later.
            Preferences.Set("hit_context_lenght", App.hit_context_lenght);
            Preferences.Set("required_grid_row_height", App.required_grid_row_height);
        }

        /// <summary>
        /// Same flow as the context-length handler: clear the error, parse, range-check, then
        /// store. Accepted values are 1 to 10 inclusive, and anything else leaves App and
        /// Preferences unchanged.
        /// </summary>
        public void Wildcard_Lenght_Changed(object o, EventArgs e)
        {
            int Result = 0;

            Wildcard_Lenght_error_message.Text = "";

            // The out variable gets 0 when the parse fails. That value is never used, because the
            // else branch returns first.
            if (int.TryParse(Wildcard_Lenght.Text, out Result))
            {
                if (Result < 1 || Result > 10)
                {
                    Wildcard_Lenght_error_message.Text = "This value must be 1 to 10";
                    return;
                }
            }
            else
            {
                Wildcard_Lenght_error_message.Text = "Please enter a Numeric Digit";
                return;
            }

            App.Wildcard_lenght = Result;

            Preferences.Set("Wildcard_lenght", App.Wildcard_lenght);
        }

        /// <summary>
        /// Same flow again, with an accepted range of 100 to 300 inclusive. A rejected value shows
        /// its message and keeps the last stored limit.
        /// </summary>
        public void Max_Hits_In_A_File_Changed(object o, EventArgs e)
        {
            int Result = 0;

            Max_Hits_In_A_File_error_message.Text = "";

            // Text such as a decimal value fails int.TryParse and gets the numeric error, not the
            // range error.
            if (int.TryParse(Max_Hits_In_A_File.Text, out Result))
            {
                if (Result < 100 || Result > 300)
                {
                    Max_Hits_In_A_File_error_message.Text = "This value must be 100 to 300";
                    return;
                }
            }
            else
            {
                Max_Hits_In_A_File_error_message.Text = "Please enter a Numeric Digit";
                return;
            }

            App.Max_Hits_In_A_File = Result;

            Preferences.Set("Max_Hits_In_A_File", App.Max_Hits_In_A_File);
        }

        /// <summary>
        /// Returning false tells Xamarin.Forms the press is not handled, so the normal back
        /// navigation off this page goes ahead.
        /// </summary>
        protected override bool OnBackButtonPressed(){
            return false;
        }

        /// <summary>
        /// Sets the shared flag each time the page disappears. In Xamarin.Forms this also happens
        /// when another page, such as the help page, is pushed on top of it.
        /// </summary>
        protected override void OnDisappearing()
        {
            App.ItemsPage_Is_Currently_Running = true;
        }
    }
}
