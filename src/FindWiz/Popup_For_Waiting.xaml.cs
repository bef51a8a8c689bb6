/*
 * A popup page based on Rg.Plugins.Popup, with all its content defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FindWiz
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Popup_For_Waiting : Rg.Plugins.Popup.Pages.PopupPage
	{
		public Popup_For_Waiting ()
		{
			// Loads the controls declared in the XAML, the only setup this page does.
			InitializeComponent ();
		}
	}
}
