// Stand-in for Xamarin.Forms (not served here): Application, pages, navigation stacks, alerts and prompts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        // One modal stack for the app, above MainPage (top = last).
        internal static readonly List<Page> Modal = new List<Page>();
        static Application current;
        ResourceDictionary resources;
        Page mainPage;
        internal bool Started;

        public Application() { current = this; }

        public static Application Current { get => current; set => current = value; }
        public ResourceDictionary Resources { get => resources ??= new ResourceDictionary(); set => resources = value; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (Started) { foreach (var m in Modal) m.SendDisappearing(); mainPage?.SendDisappearing(); }
                Modal.Clear();
                mainPage = value;
                if (value != null) value.Parent = this;
                if (Started) value?.SendAppearing();
            }
        }

        public override IEnumerable<Element> LogicalChildren => mainPage == null ? Enumerable.Empty<Element>() : new[] { mainPage };

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        // Host hooks (the platform stand-in calls these): the app is shown, sent to the background, brought back.
        public void SendStart() { Started = true; mainPage?.SendAppearing(); OnStart(); }
        public void SendSleep() { OnSleep(); }
        public void SendResume() { OnResume(); }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
    }

    // The Navigation of any element: pushes go to its nearest NavigationPage, modals to the app's modal stack.
    sealed class PageNavigation : INavigation
    {
        readonly Element owner;
        public PageNavigation(Element owner) { this.owner = owner; }

        NavigationPage NavPage()
        {
            for (var e = owner; e != null; e = e.Parent)
            {
                if (e is NavigationPage n) return n;
                if (e is MasterDetailPage md && md.Detail is NavigationPage d) return d;
            }
            return null;
        }

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated)
        {
            var nav = NavPage() ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            return nav.PushAsync(page, animated);
        }

        public Task<Page> PopAsync() => PopAsync(true);
        /// <summary>
        /// With no NavigationPage above, this gives null here; Xamarin.Forms on Android throws
        /// InvalidOperationException, as PushAsync does.
        /// </summary>
        public Task<Page> PopAsync(bool animated) => NavPage()?.PopAsync(animated) ?? Task.FromResult<Page>(null);

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            Host.RootOnTop?.SendDisappearing();
            Application.Modal.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            if (Application.Modal.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            var page = Application.Modal[Application.Modal.Count - 1];
            Application.Modal.RemoveAt(Application.Modal.Count - 1);
            page.SendDisappearing();
            if (Application.Modal.Count > 0 || Application.Current?.Started == true) Host.RootOnTop?.SendAppearing();
            return Task.FromResult(page);
        }
    }

    public class Page : VisualElement
    {
        bool appeared;

        public Page() { ToolbarItems = new ElementCollection<ToolbarItem>(this); }

        public string Title { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; }
        public ImageSource BackgroundImageSource { get; set; }
        [Obsolete("BackgroundImage is obsolete as of 4.0.0. Please use BackgroundImageSource instead.")]
        public string BackgroundImage { get => (BackgroundImageSource as FileImageSource)?.File; set => BackgroundImageSource = value; }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public void SendAppearing()
        {
            if (appeared) return;
            appeared = true;
            OnAppearing();
            foreach (var p in ShownChildren) p.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!appeared) return;
            appeared = false;
            foreach (var p in ShownChildren) p.SendDisappearing();
            OnDisappearing();
        }

        internal bool HasAppeared => appeared;
        internal virtual IEnumerable<Page> ShownChildren => Enumerable.Empty<Page>();

        // Alerts and prompts wait in Host.Dialogs until the user answers them.
        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var d = new PendingDialog(this, title, message, accept, cancel, false);
            Host.Dialogs.Add(d);
            return d.Choice.Task;
        }

        public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel",
            string placeholder = null, int maxLength = -1, Keyboard keyboard = default, string initialValue = "")
        {
            var d = new PendingDialog(this, title, message, accept, cancel, true) { Placeholder = placeholder, MaxLength = maxLength, Keyboard = keyboard, InitialValue = initialValue };
            Host.Dialogs.Add(d);
            return d.Text.Task;
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;
        public View Content { get => content; set { if (content != null) content.Parent = null; content = value; if (value != null) value.Parent = this; } }
        public override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new[] { content };
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
            propertyChanged: (b, o, n) => { if (n is View v) v.Parent = b as Element; });

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);

        internal readonly List<Page> Stack = new List<Page>();

        public NavigationPage() { }
        public NavigationPage(Page root) { Stack.Add(root); root.Parent = this; }

        public Color BarBackgroundColor { get; set; } = Color.Default;
        public Color BarTextColor { get; set; } = Color.Default;
        public Page CurrentPage => Stack.LastOrDefault();
        public override IEnumerable<Element> LogicalChildren => Stack;
        internal override IEnumerable<Page> ShownChildren => Stack.Count == 0 ? Enumerable.Empty<Page>() : new[] { CurrentPage };

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated)
        {
            if (HasAppeared) CurrentPage?.SendDisappearing();
            Stack.Add(page);
            page.Parent = this;
            if (HasAppeared) page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated)
        {
            if (Stack.Count < 2) return Task.FromResult<Page>(null);
            var page = CurrentPage;
            Stack.RemoveAt(Stack.Count - 1);
            page.SendDisappearing();
            if (HasAppeared) CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }

        // Back: the page on top decides first, then a pushed page is popped.
        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            if (Stack.Count < 2) return false;
            PopAsync();
            return true;
        }
    }

    public class MasterDetailPage : Page
    {
        Page master, detail;

        public Page Master { get => master; set { master = value; if (value != null) value.Parent = this; } }
        public Page Detail
        {
            get => detail;
            set
            {
                if (HasAppeared) detail?.SendDisappearing();
                detail = value;
                if (value != null) value.Parent = this;
                if (HasAppeared) value?.SendAppearing();
            }
        }
        /// <summary>
        /// A plain flag here, unlike Xamarin.Forms, where it is a bindable property that raises
        /// IsPresentedChanged.
        /// </summary>
        public bool IsPresented { get; set; }
        public override IEnumerable<Element> LogicalChildren => new[] { master, detail }.Where(p => p != null);
        internal override IEnumerable<Page> ShownChildren => LogicalChildren.Cast<Page>();

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented) { IsPresented = false; return true; }
            return detail?.SendBackButtonPressed() == true;
        }
    }

    public class MenuItem : Element
    {
        public string Text { get; set; }
        public event EventHandler Clicked;

        // The user taps the item.
        public void Activate()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }
}
