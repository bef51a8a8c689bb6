using Xamarin.Forms;

namespace FindWiz
{
    // The "Skipped Files" list: the files the search could not read (App.Bad_Files_Info), pushed modally from the HitsList.
    public class BadFilesDisplay : ContentPage
    {
        public BadFilesDisplay()
        {
            StackLayout list = new StackLayout();

            Button close = new Button { Text = "Close" };
            close.Clicked += async (s, e) => await Navigation.PopModalAsync();
            list.Children.Add(close);

            list.Children.Add(new Label { Text = "Skipped Files:", TextColor = Color.White, BackgroundColor = Color.Black });

            foreach (Bad_FILES bad_file in App.Bad_Files_Info)
            {
                list.Children.Add(new Label { Text = bad_file.Fname });
            }

            BackgroundColor = App.User_Picked_Background;
            Content = new ScrollView { Content = list };
        }
    }
}
