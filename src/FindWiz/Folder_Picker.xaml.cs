using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;

using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;

namespace FindWiz
{
    public partial class Folder_Picker : ContentPage
    {
        int  number_of_root_folders, row_for_root;
        int rows_for_root_folders;
        Stopwatch timeStart;
        public readonly TaskCompletionSource<bool> Closed = new TaskCompletionSource<bool>(); // true once a folder is picked, false if cancelled

        public Folder_Picker()
        {
            InitializeComponent();

            this.BackgroundColor = App.User_Picked_Background;
            Folder_Picker_grid.Children.Clear();

            App.Folder_Picker_Array.Capacity = Math.Max(300, App.Folder_Picker_Array.Count);
            App.Folder_Picker_Array_for_One_Parent.Capacity = Math.Max(300, App.Folder_Picker_Array_for_One_Parent.Count);

            App.dont_back_out_of_this_page = true;
            select_a_folder(); // display the root folders on the phone.
        }
        private void select_a_folder()
        {

            Go_To_Root_Button.IsVisible = false;
            Previous_Folder_Button.IsVisible = false;

            string parent_s;
                      
            string[] rootPaths;

            rootPaths = Directory.GetLogicalDrives();
                number_of_root_folders = 0;
                App.Folder_Picker_Array.Clear();

                Folder_Picker_stack.Children.Remove(Folder_Picker_grid);

                Folder_Picker_grid.Children.Clear();
                Folder_Picker_grid.RowDefinitions = new RowDefinitionCollection();
                TapGestureRecognizer onImageTapped = new TapGestureRecognizer();
                onImageTapped.Tapped += (s, e) =>
                {
                    OnIconClicked(s, e);
                };

                int new_row_height = 40;
                int row = 0;

                foreach (string paths in rootPaths)
                {
                    if (paths.Length > 8)
                    { if ((paths.Substring(0, 9) == "/storage/") && (!paths.Contains("/Android/")))   // Android gets data from OS. only on the phone drive.
                        {
                            Pick_Folders folder_entry = new Pick_Folders();
                            folder_entry.Fname = paths;

                            if (folder_entry.Fname == "/storage/emulated")
                            { parent_s = "/storage/emulated/0";
                              if (!Preferences.ContainsKey("Drive01")) { Preferences.Set("Drive01", parent_s); }
                            }
                            else
                            { parent_s = folder_entry.Fname;
                              if (!Preferences.ContainsKey("Drive02")) { Preferences.Set("Drive02", parent_s); }
                            }

                            string[] subdirs = Directory.GetDirectories(parent_s);

                            if (subdirs.Length == 0)
                            { folder_entry.Has_Kids = false; }
                            else
                            {
                                folder_entry.Has_Kids = true;
                            }

                            Folder_Picker_grid.RowDefinitions.Add(new RowDefinition { Height = new_row_height });

                            if (folder_entry.Has_Kids)
                            { Button btn = new Button { ImageSource = "folder_plus_35.png" };
                              Folder_Picker_grid.Children.Add(btn, 0, row);
                            }
                            else
                            { Button btn = new Button { ImageSource = "folder_closed_35.png" };
                              Folder_Picker_grid.Children.Add(btn, 0, row);
                            }


                            Label name_label = new Label()
                            {
                                Text = folder_entry.Fname,
                                BackgroundColor = Color.White,
                                TextColor = Color.Blue,
                                FontSize = 16,
                                VerticalTextAlignment = TextAlignment.Center
                            };

                            name_label.GestureRecognizers.Add(onImageTapped);

                            Folder_Picker_grid.Children.Add(name_label, 1, row);
                            if (row == 0) { Current_Displayed_Parent.Text = folder_entry.Fname; }

                            App.Folder_Picker_Array.Add(folder_entry);

                            number_of_root_folders++;
                            row++;
                        }
                    }
                }
                rows_for_root_folders = App.Folder_Picker_Array.Count;

                Folder_Picker_stack.Children.Add(Folder_Picker_grid);
                int i = 0;
                View first_row_view = GetView(0, i);

                if (App.wait_message_currently_displayed)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(); // removes the popup.
                    App.wait_message_currently_displayed = false;
                }
            }
        
        private void Explode_One_Folder(int array_index)
        {
            string[] subdirs;
            string[] files;
            string parent_s;

            int  row_count = 0;
            int new_row_height = 40;

            Folder_Picker_stack.Children.Remove(Folder_Picker_grid);


            timeStart = Stopwatch.StartNew();

            Pick_Folders parent = new Pick_Folders();

                    App.Folder_Picker_Array_for_One_Parent.Clear();

                    parent = App.Folder_Picker_Array[array_index];

                    if (parent.Fname == "/storage/emulated")
                    { parent_s = "/storage/emulated/0"; }
                    else
                    { parent_s = parent.Fname; }

                    subdirs = Directory.GetDirectories(parent_s);            // this is the list of folders.
                    files = Directory.GetFiles(parent_s);            // this is the list of files.

                Folder_Picker_grid.Children.Clear();
                Folder_Picker_grid.RowDefinitions = new RowDefinitionCollection();
                TapGestureRecognizer onImageTapped = new TapGestureRecognizer();
                onImageTapped.Tapped += (s, e) =>
                {
                    OnIconClicked_looper(s, e);
                };

                Go_To_Root_Button.IsVisible = true;
                Previous_Folder_Button.IsVisible = true;

                int i = 0;
                foreach (string subfolder in subdirs)
                {
                    Pick_Folders folder_entry = new Pick_Folders();
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(subfolder);
                        i = di.GetDirectories().Length;
                        int j = di.GetFiles().Length;
                        if (i > 0)
                        {
                            folder_entry.Has_Kids = true;
                        }
                        else
                        {
                            folder_entry.Has_Kids = false;
                        }

                        if (j > 0)
                        {
                            folder_entry.Has_Files = true;
                        }
                        else
                        {
                            folder_entry.Has_Files = false;
                        }
                    }
                    catch
                    {
                        continue;   // if you don't have the authority to open this folder, don't blow up.
                    }
                    folder_entry.Fname = subfolder;

                    App.Folder_Picker_Array_for_One_Parent.Add(folder_entry);
                    row_count++;
                }

                row_count = 0;
                foreach (Pick_Folders sorted_folder in App.Folder_Picker_Array_for_One_Parent.OrderBy(item => item.Fname))
                {
                    App.Folder_Picker_Array_for_One_Parent[row_count] = sorted_folder;

                    Folder_Picker_grid.RowDefinitions.Add(new RowDefinition { Height = new_row_height });
                    if (sorted_folder.Has_Kids)
                    {
                        Button btn = new Button { ImageSource = "folder_plus_35.png" };
                        btn.HorizontalOptions = LayoutOptions.Center;

                        Folder_Picker_grid.Children.Add(btn, 0, row_count);
                    }
                    else if (sorted_folder.Has_Files)
                    {
                        Button btn = new Button { ImageSource = "folder_plus_35_Files_Only.png" };
                        btn.HorizontalOptions = LayoutOptions.Center;

                        Folder_Picker_grid.Children.Add(btn, 0, row_count);
                    }
                    else
                    {
                        Button btn = new Button { ImageSource = "folder_closed_35.png" };
                        btn.HorizontalOptions = LayoutOptions.Center;

                        Folder_Picker_grid.Children.Add(btn, 0, row_count);
                    }

                    Label name_label = new Label()
                    {
                        Text = stripped_Parent_path(sorted_folder.Fname),
                        BackgroundColor = Color.White,
                        TextColor = Color.Blue,
                        FontSize = 16,
                        FontFamily = "Courier",
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    name_label.GestureRecognizers.Add(onImageTapped);

                    Folder_Picker_grid.Children.Add(name_label, 1, row_count);
                    row_count++;
                }

                // add the files.

                int ii = 0;
                foreach (string file_path in files)
                {

                    if (++ii > 50)
                    {
                        DisplayAlert(parent.Fname, "Only 50 of the " + (files.Count()).ToString() + " files in this folder are displayed, to save time.", "ok", " ");
                        break;
                    }

                    Pick_Folders file_entry = new Pick_Folders();

                    file_entry.Fname = file_path;

                    Folder_Picker_grid.RowDefinitions.Add(new RowDefinition { Height = new_row_height });
                    
                    Button btn = new Button { ImageSource = "file_icon_blue_38H.png", HeightRequest = 30 };
                    btn.HorizontalOptions = LayoutOptions.Center;
                    Folder_Picker_grid.Children.Add(btn, 0, row_count);


                    Label name_label = new Label()
                    {
                        Text = stripped_Parent_path(file_entry.Fname),
                        BackgroundColor = Color.White,
                        TextColor = Color.Blue,
                        FontSize = 16,
                        FontFamily = "Courier",
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    Folder_Picker_grid.Children.Add(name_label, 1, row_count);

                    row_count++;

                }

                Folder_Picker_stack.Children.Add(Folder_Picker_grid);
            i = 0;
                View first_row_view = GetView(0, i);   // ensure that the first row is visible.
            if(first_row_view != null)
            { Folder_Picker_scrollview.ScrollToAsync(first_row_view, ScrollToPosition.Start, false); }
            

            if (App.wait_message_currently_displayed)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(); // removes the popup.
                    App.wait_message_currently_displayed = false;
            }
             
            }

        private void display_elapsed_time(int spot)
        {
            TimeSpan ts = TimeSpan.FromMilliseconds(timeStart.ElapsedMilliseconds);
            string.Format("{0:D2}h:{1:D2}m:{2:D2}s", ts.Hours, ts.Minutes, ts.Seconds);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        async void Go_To_Root_Folder(object sender, EventArgs args)
        {
                Go_To_Root_Button.IsVisible = false;
            Previous_Folder_Button.IsVisible = false;
            select_a_folder();
            return;
        }

        async void Run_Cloud_Selection(object sender, EventArgs args)
        {

            bool zz = App.check_for_premium_version();
            if (!zz)
            {
                await DisplayAlert("PREMIUM FEATURE ONLY:", "This feature plus the other features listed on the main screen Menu are available for the nominal registration fee of $" +
                    App.App_Price + " USD." + "\n\nPlease click the About screen to register for the Premium version.", "ok"," ");
                return;
            }

            await Navigation.PushModalAsync(new NavigationPage(new Cloud_Mapping_Options()));
        }

        async void Cancel_Folder_Selection(object sender, EventArgs args)
        {

            await Navigation.PopModalAsync();
            Closed.TrySetResult(false);
        }
        public async void DisplayInfo1(object o, EventArgs e)
        {
            App.dont_back_out_of_this_page = true;

            await Navigation.PushAsync(new Documentation_for_Start_Folder_Selection());
            return;

        }

        async void Go_To_Previous_Folder(object sender, EventArgs args)
        {
            int next_row = 0;

                if (App.Folder_Picker_Array.Count <= number_of_root_folders)
                {
                // are you at the root folder?
                select_a_folder();
                    return;
                }

                App.Folder_Picker_Array.RemoveAt(App.Folder_Picker_Array.Count - 1);   // removes the fmost recent entry, so you can go back.            

                Pick_Folders previous_folder = new Pick_Folders();
                if (App.Folder_Picker_Array.Count <= number_of_root_folders)  // if this is the last folder before the root...
                {
                    previous_folder = App.Folder_Picker_Array[row_for_root];
                    next_row = row_for_root;
                }
                else
                {
                    previous_folder = App.Folder_Picker_Array[App.Folder_Picker_Array.Count - 1];
                    next_row = (App.Folder_Picker_Array.Count - 1);
                }

                Current_Displayed_Parent.Text = previous_folder.Fname;

                App.wait_message_currently_displayed = true;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup_For_A_Short_Wait());
                Explode_One_Folder(next_row);
        }



        async void On_Folder_Picked(object sender, EventArgs args)
        {
                    App.Start_Search_Folder = Current_Displayed_Parent.Text == "/storage/emulated" ? "/storage/emulated/0" : Current_Displayed_Parent.Text;  // the root lists its /0 folder

            // store the drive in the matching preference
            if (App.Start_Search_Folder.StartsWith("/storage/emulated")) { Preferences.Set("Drive01", App.Start_Search_Folder); }
            else { Preferences.Set("Drive02", App.Start_Search_Folder); }

                    App.Start_Folder_Selected = true;
            Preferences.Set("Start_Folder_Selected", App.Start_Folder_Selected);

            Preferences.Set("Start_Search_Folder", App.Start_Search_Folder);

           

            await Navigation.PopModalAsync();
            Closed.TrySetResult(true);
        }


        private async void OnIconClicked_looper(object sender, EventArgs args)
        {

            int arr_index = (int)(sender as BindableObject).GetValue(Grid.RowProperty);

                Pick_Folders tapped_folder = new Pick_Folders();
                tapped_folder = App.Folder_Picker_Array_for_One_Parent[arr_index];


            if (tapped_folder.Has_Kids || tapped_folder.Has_Files)
            {
                Current_Displayed_Parent.Text = tapped_folder.Fname;

                App.Folder_Picker_Array.Add(tapped_folder); // save this for backup, in case the user wants to back up a level, so he doesn't need to start over to get to this level.
                App.wait_message_currently_displayed = true;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup_For_A_Short_Wait());
                Explode_One_Folder(App.Folder_Picker_Array.Count-1);
            }
            else
            {
                await DisplayAlert(tapped_folder.Fname, "This folder is empty. It cannot be selected.", "ok", " ");
            }

            return;
        }

        private async void OnIconClicked(object sender, EventArgs args)
        {

            int arr_index = (int)(sender as BindableObject).GetValue(Grid.RowProperty);

            row_for_root = arr_index;  // stores the index for 'go back'.

            Pick_Folders tapped_folder = new Pick_Folders();
            tapped_folder = App.Folder_Picker_Array[arr_index];
            Current_Displayed_Parent.Text = tapped_folder.Fname;

            App.wait_message_currently_displayed = true;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup_For_A_Short_Wait());
            Explode_One_Folder(arr_index);

            return;
        }

        public View GetView(int col, int row) // gets the onscreen item that matches the row and col.
        {
            foreach (View view in Folder_Picker_grid.Children)
            {
                if (row == (int)view.GetValue(Grid.RowProperty))
                {
                    return view;
                }
            }
            return null;
        }

        private string stripped_Parent_path(string description)
        {
            int i = description.LastIndexOf("/");
            string filename;
            if (i > 0)
            { filename = description.Substring(i + 1, description.Length - i - 1); }
            else
            { filename = description; }

            return filename;
        }

        protected override bool  OnBackButtonPressed()

        {

            base.OnBackButtonPressed();

            // do not go back - the user has to go to the cancel button if he wants out.

            return true;

        }

    }

}
