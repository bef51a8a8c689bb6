/*
 * Builds the app's master-detail shell, where the master pane is a column of buttons. Each button
 * replaces the detail page with the page its factory returns and closes the menu.
 */
using System;
using Xamarin.Forms;

namespace FindWiz.Views
{
    // The app's root: the Main Menu (upper left corner) and the search screen as the first page.
    public class MainPage : MasterDetailPage
    {
        NavigationPage search_page = new NavigationPage(new ItemsPage());

        public MainPage()
        {
            StackLayout menu = new StackLayout();
            // Search hands back the same NavigationPage every time, so the search screen keeps its
            // stack and state. The other items build a fresh page on every tap.
            menu.Children.Add(Menu_Item("Search", () => search_page));
            menu.Children.Add(Menu_Item("About", () => new NavigationPage(new AboutPage())));
            menu.Children.Add(Menu_Item("EULA", () => new NavigationPage(new Documentation_for_EULA())));
            menu.Children.Add(Menu_Item("Privacy Policy", () => new NavigationPage(new Documentation_For_Privacy())));

            Master = new ContentPage { Title = "Menu", Content = menu };
            Detail = search_page;
        }

        Button Menu_Item(string text, Func<Page> page)
        {
            Button item = new Button { Text = text };
            item.Clicked += (s, e) => { Detail = page(); IsPresented = false; };
            return item;
        }
    }
}
