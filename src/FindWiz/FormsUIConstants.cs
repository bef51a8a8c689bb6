using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace FindWiz
{
    public partial class FormsUIConstants //used for color and font size constants
    {

        // "Spinner..." colors are used for all the edit and picker widgets on most pages
        //  These constants are used to change those colors
        public static Color Spinner_Background_Color = Color.FromHex("E8E8E8"); //light gray background color for spinner edit fields and pickers
        /// <summary>
        /// These are mutable static fields, not constants. Color is a struct, so controls already
        /// given the old value keep it when a field is reassigned at run time.
        /// </summary>
        public static Color Spinner_Text_Color = Xamarin.Forms.Color.Black; // was #1D3F70, blue color for spinner edit field and picker text
        public static Color Spinner_Text_Border_Color = Color.Gray; //border for all spinner text fields

        public static Color Documentation_Text_Color = Color.Black;
        public static Color Documentation_Button_Color = Color.Orange;

        public static Color Tweak_Screen_Text_Color = Color.Black;
        /// <summary>
        /// Same value as the spinner background and the result section colour, but a separate
        /// field; changing one leaves the others as they are.
        /// </summary>
        public static Color Tweak_Screen_Background_Color = Color.FromHex("E8E8E8");

        /// <summary>
        /// E8E8E8 is the lighter of the two grays here and D8D8D8 the darker.
        /// </summary>
        public static Color Result_Screen_Section_Color = Color.FromHex("E8E8E8"); // darker gray background for each section
        public static Color Result_Screen_Background_Color = Color.FromHex("D8D8D8"); // lighter gray for date and path part

        // was #754937           //brown color for Active or Finish button border
        // was "#F3EA9E"
        public static Color Color_Active_Or_Finish_Button_Background_Color = Color.FromHex("C0C0C0");


        public static Color Color_Active_Or_Finish_Button_Border_Color = Color.Orange; //main theme for search/finish button, start at 50%, finish at 100%

        // was FFC399
        public static Color Color_Top_Search_Info_Active_Background = Color.FromHex("C0C0C0"); //dk brown grad. beginning for top progress bars, folder name, num. files searched
        public static Color Color_Top_Search_Info_Finished_Background = Color.FromHex("C0C0C0"); //dk brown grad. beginning for top progress bars, folder name, num. files searched
        public static Color Color_Top_Search_Info_Active_Border_Line = Color.Orange;  //top progress bar border
        public static Color Color_Top_Search_Info_Finished_Border_Line = Color.Orange;  //top progress bar border

        // was 754937, typical dark brown color for most borders (too dark, brightened to "orange" for contrast)
        public static Color Color_Border_Line = Color.Orange;

        public static Color Color_Top_Search_Info_Main_Page_Background = Color.White; // default page background, #FF9500 is orange
        public static Color Color_Top_Search_Info_Done_Background = Color.White; // default page background, #FF9500 is orange

        // was E4B094, light brown theme for select folder buttons
        public static Color Folder_Picker_BG_Color = Color.FromHex("C8C8C8");

        /// <summary>
        /// FromHex takes the hex digits with or without a leading "#"; six digits give an opaque
        /// colour.
        /// </summary>
        public static Color Path_Color_Blue = Color.FromHex("4285F4");
        public static Color Path_Color_Green = Color.FromHex("269A32");
        public static Color Path_Color_Red = Color.FromHex("FA0000");
        public static Color Path_Color_Orange = Color.FromHex("843900");

        public static Color Link_Text_Color = Color.IndianRed; //was nice purple shade, used for phones links on Share page
        public static Color Link_Text_Color_ORANGE = Color.Orange; //used for phones links on Share page

        public static Color Color_Green_Dk = Color.FromHex("349D3B");

        public static Color Color_Red_File_Not_Found = Color.FromHex("aa6600");

        public static Color Color_Hot_Pink = Color.FromHex("FF0097");

        //Gig Results Screen colors:

        public static Color Explore_Paths_Button_Color = Color.FromHex("6FE34B");


        /// <summary>
        /// Four of the initial button colours share 6f4937 and three use Orange, but each is its
        /// own field and must be changed separately.
        /// </summary>
        public static Color Initial_Button_Text_Color = Color.FromHex("23510B");
        public static Color Initial_Button_Files_Color = Color.FromHex("6f4937");
        public static Color Initial_Button_Find_Color = Color.Orange;
        public static Color Initial_Button_Options_Color = Color.FromHex("6f4937");
        public static Color Initial_Button_Go_Color = Color.Orange;
        public static Color Initial_Button_Backup_Color = Color.FromHex("6f4937");
        public static Color Initial_Button_Share_Color = Color.FromHex("6f4937"); //was Orange
        public static Color Initial_Button_Documentation_Color = Color.Orange;

    }
}
