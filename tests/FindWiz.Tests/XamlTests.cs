using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace FindWiz.Tests
{
    [Collection("App")]
    public class XamlTests
    {
        [Fact]
        public void A_page_is_built_by_its_InitializeComponent_with_named_fields_xaml_values_and_wired_handlers()
        {
            // SearchOptions' XAML reads Application.Current.MainPage.Width through {x:Static FormsUIConstants_Options.Device_Screen_Width}.
            Application.Current ??= new Application { MainPage = new ContentPage() };
            var page = new SearchOptions();
            var views = Host.VisibleViews(page).ToList();
            // The cast goes through object so any view type can be requested.
            T Named<T>(string name) => (T)(object)views.Single(v => Host.NameOf(v) == name);

            // The constructor wrote through its x:Name fields.
            Assert.Equal("Please select your\nSearch Options", Named<Label>("OptionsHeading").Text);

            // XAML values, converted: colour names, numbers, attached property, toolbar item enum.
            var cbox2 = Named<Button>("Cbox2");
            Assert.Equal(Color.White, cbox2.BackgroundColor);
            Assert.Equal(Color.Blue, cbox2.TextColor);
            Assert.Equal(13, cbox2.FontSize);
            Assert.Equal("TXT - Click to search Text files", cbox2.Text);
            Assert.False(NavigationPage.GetHasNavigationBar(page));
            Assert.Equal(ToolbarItemOrder.Secondary, page.ToolbarItems.Single().Order);

            // Clicked="Cbox1_Checked" runs the page's handler: the box's image and the setting flip.
            var cbox1 = Named<Button>("Cbox1");
            // App statics are shared across the collection, so the starting state is recorded.
            bool was_on = App.Cbox1_Status;
            cbox1.SendClicked();
            Assert.Equal(!was_on, App.Cbox1_Status);
            Assert.Equal(was_on ? "Box_Unchecked32_TABbar_Blue.png" : "Check_Ok_icon.png", ((FileImageSource)cbox1.ImageSource).File);
            // The second click restores the setting for the tests that follow.
            cbox1.SendClicked();
        }
    }
}
