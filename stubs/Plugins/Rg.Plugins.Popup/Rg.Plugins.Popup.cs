// Stand-in for Rg.Plugins.Popup (not served here): popup pages kept in a stack above the page stack, for the device to show.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Android.Content.Context context) { }

        // Host hook for the hardware back button: the top popup decides (OnBackButtonPressed), else it is closed.
        // False when no popup is shown (then backPressedHandler runs: the pages get the key).
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = Services.PopupNavigation.Instance.PopupStack;
            if (stack.Count == 0) { backPressedHandler?.Invoke(); return false; }
            if (!stack[^1].SendBackButtonPressed()) Services.PopupNavigation.Instance.PopAsync();
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public IPopupAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation { }

    // Kept as set: nothing is animated here.
    public class ScaleAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
        public Rg.Plugins.Popup.Enums.MoveAnimationOptions PositionIn { get; set; }
        public Rg.Plugins.Popup.Enums.MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    // FindWiz imports this namespace and names nothing in it.
    public static class NavigationExtension { }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new Navigation();

        static PopupNavigation() => Xamarin.Forms.Internals.Host.PopupPages = () => Instance.PopupStack;

        class Navigation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                stack.Add(page);
                page.Parent = Application.Current;
                page.SendAppearing();
                return Task.CompletedTask;
            }

            // With no popup shown this fails at once, before any task is returned.
            public Task PopAsync(bool animate = true)
            {
                if (stack.Count == 0) throw new InvalidOperationException("No page in the popup stack.");
                var page = stack[^1];
                stack.RemoveAt(stack.Count - 1);
                page.SendDisappearing();
                return Task.CompletedTask;
            }
        }
    }
}
