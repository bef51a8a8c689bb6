using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Linq;
using System.Collections;
using FindWiz.Views;
using System.Runtime.CompilerServices;
using Plugin.InAppBilling;

namespace FindWiz
{
    public static partial class FormsUIConstants
    {
        public static double FlexLayout_fontsize = 15;
        public static double FlexLayout_Screen_Width = 1440;
        /// <summary>
        /// Computed once, when the type is initialised, from the starting width: (1440 / 2) - 150 =
        /// 570, stored as "570". Changing FlexLayout_Screen_Width later does not update it.
        /// </summary>
        public static string FlexLayout_Screen_Width_Edges = ((FlexLayout_Screen_Width / 2) - 150).ToString();

        public static Color FlexLayout_Color = Color.White;

        /// <summary>
        /// Overwritten with Current_Drive_Locations by Update_Drive_Locations.
        /// </summary>
        public static string Current_Drive_Start_Search_Locations = "";
    }
    public partial class App : Application
    {
        public static string App_Price = "1.98";

        // For Ad_mob Control
        public static string Current_Drive_Locations = "THis is one BIGGA test";
        public static string Current_Drive_Code = "";

        public static string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        public static Color User_Picked_Background = ColorConverters.FromHex("#5f9ea0");

        public bool PurchYN { get; private set; }

        // These settings are for the event tracing
        // To active event tracing change the next line of code
        // to true and do a rebuild
        public static bool Trace_Functions;

        // Save global values in preferences
        #region Set Preferences

        public static bool Limit_TO_x_HITS = true;
        public static bool About_Screen_Checked__For_Premium = false;

        /// <summary>
        /// Product id used for the billing lookups in WasItemPurchased and compared with each
        /// purchase's ProductId.
        /// </summary>
        public static string AppProdID = "premium_version_2.0";

        public static bool In_App_Is_supported = false;
        public static bool about_called_from_Items_Page = false;

        /// <summary>
        /// Written at the end of WasItemPurchased and required by check_for_premium_version.
        /// </summary>
        public static bool Premium_Is_Purchased = false;
        public static bool restart_app = false;
        #endregion

        /// <summary>
        /// Both flags are set in MainActivity when the permission is missing and cleared once a
        /// check finds it granted.
        /// </summary>
        public static bool App_Cannot_Run_Because_Read_Permission_Not_Granted = false;
        public static bool Write_Permission_Not_Granted = false;

        public static ArrayList Folders_Array = new ArrayList();
        public static List<Pick_Folders> Folder_Picker_Array = new List<Pick_Folders>();
        public static List<Pick_Folders> Folder_Picker_Array_for_One_Parent = new List<Pick_Folders>();
        /// <summary>
        /// The capacity of 300 only preallocates space; the list starts empty.
        /// </summary>
        public static IEnumerable<Pick_Folders> Folder_Picker_Array_Sorted = new List<Pick_Folders>(300);
        public static ArrayList Hit_Files_Info = new ArrayList();
        public static ArrayList Bad_Files_Info = new ArrayList();
        public static ArrayList Selected_File_Types = new ArrayList();

        public static bool wait_message_currently_displayed = false;
        public static bool First_Run_Of_This_Program = true;

        // This is the number of drives / storage locations on the device
        public static int number_of_drives = 0; 
        // multi processor starting sub-Folder
        public static string Start_Search_Folder = " ";
        public static string Start_Search_Folder_save;

        public static List<int> OS_Start_Positions = new List<int>();
        public static List<int> OS_Positions_Lenght = new List<int>();

        public static bool validate_AD_HOC = false;
        public static string AD_HOC_Search_Term = "";

        public static string Search_Term = "";

        public static string Last_Search_Term_Used = "";
        public static string Last_Search_Term_Used_OS = "";

        public static bool search_called_from_scan_a_file = false;
        public static bool counting_the_hits = false;

        public static int scan_a_file_term_to_use = 0;

        public static string Terms_List_For_Preferences = "";

        public static string Last_ADHOC_Search = "";

        public static int Max_Hits_In_A_File = 100;

        public static bool coming_from_scan_a_file = false;
        public static bool reload_scan_a_file = false;

        public static bool Wait_Popup_Is_currently_Displayed = false;

        #region Save Previous Hit Locations / Hit Number / prior search term / lenght

        public static int OS_last_loc = 0;
        public static int OS_last_lenght = 0;
        public static int OS_LAST_last_loc = 0;
        public static int OS_LAST_Hit_Number = 0;

        public static string OS_Search_Term1_Normalized = "";  // Was public static
        public static string OS_Search_Term1 = "";    // Was public static
        public static bool OS_t1_is_a_phrase = false; // Was public static
        public static bool OS_t1_is_neg = false;   // The term starts with at !
        public static bool OS_t1_HEX_SUBS = false;
        public static int OS_t1_last_loc = 0;
        public static int OS_t1_last_lenght = 0;

        public static string OS_Search_Term2_Normalized = "";
        public static string OS_Search_Term2 = "";
        public static bool OS_t2_is_a_phrase = false; // Was public static
        public static bool OS_t2_is_neg = false;  // The term starts with at !
        public static bool OS_t2_HEX_SUBS = false;
        public static int OS_t2_last_loc = 0;
        public static int OS_t2_last_lenght = 0;
        public static bool OS_t2_Used = false;

        /// <summary>
        /// The three P_set_sw parts are joined in the order 3, 1, 2 by check_for_premium_version.
        /// </summary>
        public static string P_set_sw_3 = "";

        public static int OS_last_term_used = 0;

        public static int AH_last_loc = 0;
        public static int AH_last_lenght = 0;
        public static int AH_LAST_last_loc = 0;
        public static int AH_LAST_Hit_Number = 0;

        public static string AH_Search_Term1_Normalized = "";  // Was public static
        public static string AH_Search_Term1 = "";    // Was public static
        public static bool AH_t1_is_a_phrase = false; // Was public static
        public static bool AH_t1_is_neg = false;   // The term starts with a !
        public static bool AH_t1_HEX_SUBS = false;
        public static int AH_t1_last_loc = 0;
        public static int AH_t1_last_lenght = 0;

        public static string AH_Search_Term2_Normalized = "";
        public static string AH_Search_Term2 = "";
        public static bool AH_t2_is_a_phrase = false; // Was public static
        public static bool AH_t2_is_neg = false;  // The term starts with a !
        public static bool AH_t2_HEX_SUBS = false;
        public static int AH_t2_last_loc = 0;
        public static int AH_t2_last_lenght = 0;
        public static bool AH_t2_Used = false;

        public static string P_set_sw_2 = "2sw_au_321%";

        public static int AH_last_term_used = 0;

        public static int last_loc = 0;
        public static int LAST_last_loc = 0;
        public static int LAST_Hit_Number = 0;
        public static int last_lenght = 0;

        public static string Search_Term1_Normalized = "";  // Was public static
        public static string Search_Term1 = "";    // Was public static
        public static bool t1_is_a_phrase = false; // Was public static
        public static bool t1_is_neg = false;   // The term starts with a !
        public static bool t1_HEX_SUBS = false;
        public static int t1_last_loc = 0;
        public static int t1_last_lenght = 0;

        public static string Search_Term2_Normalized = "";
        public static string Search_Term2 = "";
        public static bool t2_is_a_phrase = false; // Was public static
        public static bool t2_is_neg = false;  // The term starts with a !
        public static bool t2_HEX_SUBS = false;
        public static int t2_last_loc = 0;
        public static int t2_last_lenght = 0;
        public static bool t2_Used = false;

        public static string P_set_sw_1 = "sw_1_au";

        public static int last_term_used = 0;

        public static bool or_relationship = false;
        // This is a kind of horrible little allocator,
        // It notes the position where the closest first term 
        // or 2nd term was found in the most recent search
        // And the posisions and lenghts of each get swapped
        // if int he cloasest first tem at the closet lockation
        // Therefore you can read: OR & #1 & #2 chronologicalliy
        // by doing:  P1 > P2 ? Term2 : Term1, etc
        public static int double_quote_index = 0;
        #endregion
        public static bool ad_hoc_reEntry = false;
        public static bool ad_hoc_cancel = false;
        public static bool AD_HOC_Mode = false;   // Is this a searcha ad search for ad_hoc

        public static string err_message_title = "";

        public static bool Start_Folder_Selected = false;
        // This is the lenght of the hit context diplayed in the file
        // If this is exceeded then no hit context is displayed
        public static int hit_context_lenght = 100;
        public static int Wildcard_lenght = 10;
        // This allows for the display of the real time number of files
        // Scanned that have matched a search
        public static int required_grid_row_height = 0;
        public static bool Display_Folder_Being_Searched = true;
        public static bool Speak_When_Search_All_done = false;
        public static bool Display_Large_File_Notice = true;

        public static string text_global = "";
        public static string Hits_Tracker_Global = " ";
        public static string Current_Folder_Global = " ";
        public static bool ok_to_expand_subfolders_once = false;
        public static bool sub_folder_expand_time = false;

        // Moved from ItemsPage to App
        // These afre used to Set/Get for "Scan A file for a term/terms"
        public static string File_Path_For_Scanning = "";

        public static string File_Contents_For_Scanning = "";

        public static string File_Contents_Verbatim = "";
        public static string text_global_for_Search = "";

        public static string Size_OF_File_Path_For_Scanning = "";
        public static int Number_Of_Hits_In_This_File = 0;
        public static int Number_Of_Hits_In_This_File_AD_HOC = 0;
        public static int Number_Of_Hits_In_This_File_OS = 0;

        public static string hit_just_found_in_file_name_YorN = "N";

        public static bool Cbox1_Status = true;
        public static bool Cbox4_Status = false;
        public static bool Cbox16_Status = true;

        public static bool Cbox2_Status = false;
        public static bool Cbox3_Status = false;
        public static bool Cbox5_Status = false;
        public static bool Cbox6_Status = false;
        public static bool Cbox7_Status = false;
        public static bool Cbox8_Status = false;
        public static bool Cbox9_Status = false;
        public static bool Cbox10_Status = false;
        public static bool Cbox11_Status = false;
        public static bool Cbox12_Status = false;
        public static bool Cbox13_Status = false;
        public static bool Cbox14_Status = false;
        public static bool Cbox15_Status = false;
        public static bool Cbox17_Status = false;
        public static bool Cbox18_Status = false;

        public static bool Search_All_Drives_Status = false;

        // This is used when searching for a term having a wildcard
        // The last character before an '*'is checked.  If it is a character
        // then the highl light has to not back up % by % until does not
        // include the last character which is not a Char, the end of the hit context
        public static int backspace_count = 0;

        #region Control_Search/Stop_the_search

        public static bool dont_back_out_of_this_page = true;
        public static bool ItemsPage_Is_Currently_Running = false;

        public static string Abreviated_Description = "";
        public static bool Abreviated_Description_Used = false;


        #endregion

        public App()
        {
            // XAML resources are loaded before MainPage is created.
            InitializeComponent();

            MainPage = new MainPage();
        }

        /// <summary>
        /// Copies Current_Drive_Locations into
        /// FormsUIConstants.Current_Drive_Start_Search_Locations.
        /// </summary>
        public static void Update_Drive_Locations()
        {
            // IF the user does not make it into the settings screen this zaps the variable
            FormsUIConstants.Current_Drive_Start_Search_Locations = Current_Drive_Locations;
        }

        /// <summary>
        /// Connects to billing, reads in-app purchases, and disconnects in the finally block on
        /// every path, including the early returns. It returns false when it cannot connect, when
        /// there are no purchases, or when any purchase of AppProdID is refunded. Those early
        /// returns skip the assignment to Premium_Is_Purchased at the end, so it keeps its previous
        /// value.
        /// </summary>
        public static async Task<bool> WasItemPurchased()
        {
            bool PurchYN = false;

            var handler = DependencyService.Get<IInAppBillingVerifyPurchase>();
            var billing = CrossInAppBilling.Current;

            try
            {
                var connected = await CrossInAppBilling.Current.ConnectAsync();

                if (!connected)
                {
                    PurchYN = false;
                    return false;
                }
                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, AppProdID);

                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase, handler);

                if (purchases.Count() == 0)
                {
                    PurchYN = false;

                    return PurchYN;
                }

                foreach (InAppBillingPurchase purchase in purchases)
                {
                    var auto_renewing = purchase.AutoRenewing;
                    var change_state = purchase.ConsumptionState;
                    var Id = purchase.Id;
                    var payload = purchase.Payload;
                    var purchase_token = purchase.PurchaseToken;
                    var transaction_date = purchase.TransactionDateUtc;
                    var state1 = purchase.State;

                    // A refunded purchase of the product wins over any purchased one, whatever
                    // their order in the list.
                    if (purchase.ProductId == AppProdID && purchase.State == PurchaseState.Refunded)
                    {
                        PurchYN = false;
                        return PurchYN;
                    }
                }

                if (purchases != null)
                {
                    // Premium requires at least one purchase of AppProdID in the Purchased state.
                    if (purchases.Any(p => p.ProductId == AppProdID && p.State == PurchaseState.Purchased))
                    {
                        PurchYN = true;
                    }
                    else
                        PurchYN = false;
                }
                else
                {
                    PurchYN = false;
                }

            }
            catch (InAppBillingPurchaseException)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            // Also reached after an InAppBillingPurchaseException, which stores false.
            Premium_Is_Purchased = PurchYN;
            return PurchYN;

        }

        // This requires that "SW_2" & "SW_1" are calculated earlier in the code
        // and then applied to theis functin
        public static bool check_for_premium_version()
        {


            // Both a recorded purchase and a matching set of P_set_sw parts are needed.
            if (Premium_Is_Purchased == false)
                return false;

            // The parts are joined as P_set_sw_3, then P_set_sw_1, then P_set_sw_2. With the last
            // two at their initial values, P_set_sw_3 must equal the start of this literal, up to
            // where P_set_sw_1's value begins.
            if (("sw_45454_wh3sw_1_au2sw_au_321%" == (P_set_sw_3 + P_set_sw_1 + P_set_sw_2)) == false)
                return false;

            return true;
        }


        protected override void OnStart()
        {
            // Handle when your app starts
        }
        #region saving stuff off
        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }
        #endregion
        protected override void OnResume()
        {
            // Handle when your app resumes
        }

    }
  public class Pick_Folders
  {
    public string Fname { get; set; }
    public bool Has_Kids { get; set; }
    public bool Has_Files { get; set; }
  }
  public class Bad_FILES
  {
    public string Fname { get; set; }
  }
  public class Hits_Sequence
  {
    public Int32 Row_Number { get; set; }
    public Int32 Hit_Number { get; set; }
    public Int32 Hit_Row_Start_Index { get; set; }
    public Int32 Hit_Row_End_Index { get; set; }
    public Int32 Hit_Row_Index { get; set; }
    public Int32 Hit_File_Index { get; set; }
    public Int32 Hit_Lenght { get; set; }
    public Int32 Row_Cumulative_Text_Start { get; set; }

    public bool This_Is_An_ADHOC_HIT { get; set; }

  }
  public class Folder_Levels
  {
    public Int32 level { get; set; }

    public Int32 current_index { get; set; }

    public bool folderORfile { get; set; }
    public string Fname { get; set; }
    public bool folderKids { get; set; }
    public Int32 Exploded_children_qty { get; set; }
    public Int32 Folder1stKid { get; set; }
    public Int32 FolderNextSibling { get; set; }
    public Int32 FolderParent { get; set; }

  }
}
