using Xamarin.Forms;

namespace FindWiz
{


  public partial class Documentation_for_Start_Folder_Selection : ContentPage
  {

    public Documentation_for_Start_Folder_Selection()
    {
      InitializeComponent();
      App.dont_back_out_of_this_page = true;
    }
    protected override void OnDisappearing()
    {

    }


  }
}
