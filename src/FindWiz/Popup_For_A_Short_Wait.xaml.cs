/*
 * Popup page for a short wait; its constructor loads the XAML components first, then sets the
 * label to "Reading Folders...".
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FindWiz
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Popup_For_A_Short_Wait : Rg.Plugins.Popup.Pages.PopupPage
	{



		public Popup_For_A_Short_Wait()
		{
			InitializeComponent();
			Reading_Folders_label.Text = "Reading Folders...";
		}








	}
}
