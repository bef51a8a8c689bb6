// Stand-in for Xamarin.Forms' platform renderer (not served here): the hooks a host (device stand-in, tests) uses to show and drive pages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    // The one UI thread: the host installs it on its thread and pumps it, so that async void handlers
    // and the continuations of `await Task.Delay` run there, one at a time, in order.
    public sealed class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread = Thread.CurrentThread;

        public static UiLoop Main { get; private set; }

        public static UiLoop Install()
        {
            var loop = new UiLoop();
            SetSynchronizationContext(loop);
            return Main = loop;
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == thread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;

        // Runs posted work on the calling (UI) thread until `until` holds (true), or, without a condition,
        // until nothing has been posted for idleMs (true); false when timeoutMs runs out first.
        // An exception thrown by an async void handler comes out here.
        public bool Pump(Func<bool> until = null, int timeoutMs = 10000, int idleMs = 200)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                if (until?.Invoke() == true) return true;
                var left = timeoutMs - (int)clock.ElapsedMilliseconds;
                if (left <= 0) return false;
                if (queue.TryTake(out var work, Math.Min(left, until == null ? idleMs : 10))) work.callback(work.state);
                else if (until == null) return true;
            }
        }
    }

    // An alert or prompt the user has not answered yet.
    public sealed class PendingDialog
    {
        internal readonly TaskCompletionSource<bool> Choice = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        internal readonly TaskCompletionSource<string> Text = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal PendingDialog(Page page, string title, string message, string accept, string cancel, bool isPrompt)
        {
            Page = page; Title = title; Message = message; Accept = accept; Cancel = cancel; IsPrompt = isPrompt;
        }

        public Page Page { get; }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public bool IsPrompt { get; }
        public string Placeholder { get; internal set; }
        public string InitialValue { get; internal set; }
        public int MaxLength { get; internal set; }
        public Keyboard Keyboard { get; internal set; }

        // Alert: true = accept button, false = cancel. Prompt: true = accept with InitialValue, false = cancel (null).
        public void Answer(bool accept)
        {
            if (IsPrompt) Answer(accept ? InitialValue ?? "" : null);
            else { Host.Dialogs.Remove(this); Choice.SetResult(accept); }
        }

        // Prompt: the typed text, or null for Cancel.
        public void Answer(string text)
        {
            Host.Dialogs.Remove(this);
            Text.SetResult(text);
        }
    }

    public static class Host
    {
        // Open alerts and prompts, oldest first (the last one is on top).
        public static readonly List<PendingDialog> Dialogs = new List<PendingDialog>();

        // What Device.OpenUri would have opened, in order.
        public static readonly List<Uri> OpenedUris = new List<Uri>();

        // Set by the popup stand-in (Rg.Plugins.Popup): its popup pages, bottom first.
        public static Func<IEnumerable<Page>> PopupPages;

        // The modal page on top, else the application's MainPage (a whole page, NavigationPage included).
        public static Page RootOnTop => Application.Modal.LastOrDefault() ?? Application.Current?.MainPage;

        // The page the user sees: popups, then the modal stack, then MainPage; NavigationPages give their
        // current page and a MasterDetailPage its master while presented, else its detail.
        public static Page TopPage => PopupPages?.Invoke()?.LastOrDefault() ?? Shown(RootOnTop);

        public static Page Shown(Page page) => page switch
        {
            NavigationPage n => Shown(n.CurrentPage),
            MasterDetailPage md => Shown(md.IsPresented ? md.Master : md.Detail),
            _ => page
        };

        // The page's visible elements in order: its NavigationPage.TitleView (when it shows a bar), then its
        // content depth first, parents before children; hidden elements and everything inside them are left out.
        public static IEnumerable<Element> VisibleViews(Page page)
        {
            var all = new List<Element>();
            if (page.Parent is NavigationPage && NavigationPage.GetHasNavigationBar(page) && NavigationPage.GetTitleView(page) is View title) Walk(title, all);
            foreach (var c in page.LogicalChildren) Walk(c, all);
            return all;
        }

        static void Walk(Element e, List<Element> all)
        {
            if (!(e is VisualElement v) || !v.IsVisible) return;
            all.Add(e);
            foreach (var c in e.LogicalChildren) Walk(c, all);
        }

        // The x:Name the element got in its XAML, or null.
        public static string NameOf(Element element) => element.XName;

        // The user taps a view: each of its TapGestureRecognizers fires with the view as sender.
        public static void Tap(View view)
        {
            foreach (var t in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) t.SendTapped(view);
        }

        // The hardware back button (popups are the popup stand-in's): the page decides (OnBackButtonPressed; a
        // NavigationPage then pops its stack), else the top modal page is popped. False: nothing took it (the app would close).
        public static bool Back()
        {
            var root = RootOnTop;
            if (root == null) return false;
            if (root.SendBackButtonPressed()) return true;
            if (Application.Modal.Count == 0) return false;
            root.Navigation.PopModalAsync();
            return true;
        }

        // Forgets dialogs, opened uris and modal pages (between tests).
        public static void Reset()
        {
            Dialogs.Clear();
            OpenedUris.Clear();
            Application.Modal.Clear();
        }
    }
}
