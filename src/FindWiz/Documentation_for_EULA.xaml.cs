/*
 * Xamarin.Forms page whose layout comes from its paired XAML markup.
 */
using Xamarin.Forms;

namespace FindWiz
{
    public partial class Documentation_for_EULA : ContentPage
    {
        public Documentation_for_EULA()
        {
            // Builds the XAML-declared elements, which don't exist before this call.
            InitializeComponent();
        }
    }
}
