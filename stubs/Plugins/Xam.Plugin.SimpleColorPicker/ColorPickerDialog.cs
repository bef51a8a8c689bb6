// Stand-in for Xam.Plugin.SimpleColorPicker (not served here): a choice of colour buttons shown in the given layout.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xam.Plugin.SimpleColorPicker
{
    public class ColorDialogSettings { }

    public static class ColorPickerDialog
    {
        static readonly (string Name, Color Color)[] choices =
        {
            ("Cadet blue", Color.CadetBlue), ("Light blue", Color.LightBlue), ("Blue", Color.Blue), ("Green", Color.Green),
            ("Lawn green", Color.LawnGreen), ("Yellow", Color.Yellow), ("Gold", Color.Gold), ("Orange", Color.Orange),
            ("Red", Color.Red), ("Pink", Color.Pink), ("Gray", Color.Gray), ("Black", Color.Black),
        };

        // Shows the title, a button per colour and Cancel in parent; the tapped colour comes back (Cancel gives White).
        public static Task<Color> Show(Layout<View> parent, string title, Color defaultColor, ColorDialogSettings settings = null)
        {
            var picked = new TaskCompletionSource<Color>();
            var panel = new StackLayout();
            panel.Children.Add(new Label { Text = title });
            void Add(string text, Color color, Color background)
            {
                var button = new Button { Text = text, BackgroundColor = background };
                button.Clicked += (s, e) =>
                {
                    parent.Children.Remove(panel);
                    picked.TrySetResult(color);
                };
                panel.Children.Add(button);
            }
            foreach (var (name, color) in choices) Add(name, color, color);
            Add("Cancel", Color.White, Color.Default);
            parent.Children.Add(panel);
            return picked.Task;
        }
    }
}
