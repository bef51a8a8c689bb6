using System.Collections.Generic;
using Xamarin.Forms;

namespace FindWiz.ViewModels
{
    // ItemsPage's view model: it has no items to load (no data store is registered).
    public class ItemsViewModel
    {
        public List<object> Items { get; } = new List<object>();
        /// <summary>
        /// The command does nothing, so OnAppearing's call leaves Items as it is.
        /// </summary>
        public Command LoadItemsCommand { get; } = new Command(() => { });
    }
}
