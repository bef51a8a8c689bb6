// Stand-in for the phone (Android and the Xamarin.Forms renderer): starts the MainLauncher activity, runs the app
// on one UI thread, prints the screen on top as text and takes one command a line on standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

static class Program
{
    const string Help = "commands: tap NAME|TEXT, type NAME TEXT, pick NAME ITEM|INDEX, touch NAME X,Y, menu, back, arrow, ok, cancel, answer TEXT, show, quit";

    static int Main()
    {
        var loop = UiLoop.Install();
        // On Android the launcher activity comes from the manifest. Here it is the first type in
        // the app's assembly whose Activity attribute sets MainLauncher, and it is created with no
        // saved state.
        var launcher = typeof(FindWiz.Droid.MainActivity).Assembly.GetTypes()
            .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        ((Activity)Activator.CreateInstance(launcher)).Create(null);

        var lines = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        try
        {
            loop.Pump(timeoutMs: 2000);
            Console.WriteLine(Help);
            Show();
            while (true)
            {
                loop.Pump(() => lines.Count > 0 || lines.IsCompleted, int.MaxValue);
                if (!lines.TryTake(out var line)) return 0;
                line = line.Trim();
                if (line == "quit") return 0;
                if (line.Length == 0) continue;
                Console.WriteLine("> " + line);
                if (line != "show") Run(line);
                loop.Pump(timeoutMs: 1500, idleMs: 300);
                Show();
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("The app stopped: " + e);
            return 1;
        }
    }

    static void Run(string line)
    {
        var parts = line.Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        var page = Host.TopPage;
        var dialog = Host.Dialogs.LastOrDefault();
        switch (parts[0])
        {
            case "ok" when dialog != null: dialog.Answer(true); return;
            case "cancel" when dialog != null: dialog.Answer(false); return;
            case "answer" when dialog != null: if (dialog.IsPrompt) dialog.Answer(arg); else dialog.Answer(arg == dialog.Accept); return;
            case "back": if (!Rg.Plugins.Popup.Popup.SendBackPressed()) Host.Back(); return;
            case "arrow": page.Navigation.PopAsync(); return;   // the navigation bar's arrow: pops without asking the page
            case "menu":
                if (Application.Current.MainPage is MasterDetailPage md) md.IsPresented = !md.IsPresented;
                return;
            case "tap":
                var item = page.ToolbarItems.FirstOrDefault(t => t.Text == arg || Host.NameOf(t) == arg);
                if (item != null) { item.Activate(); return; }
                switch (Find<View>(page, arg, v => v is Button || v is ImageButton || v.GestureRecognizers.Count > 0))
                {
                    // Unlike a finger tap, SendClicked raises Clicked and runs the Command, but
                    // the button's Pressed and Released events never fire.
                    case Button b: b.SendClicked(); return;
                    case ImageButton ib: ib.SendClicked(); return;
                    case View v when v.GestureRecognizers.Count > 0: Host.Tap(v); return;
                }
                break;
            case "type" when Find<Entry>(page, arg.Split(' ')[0]) is Entry entry:
                // Unlike typing, the whole text is set in one assignment. TextChanged fires once,
                // the entry never takes focus, and Completed is not raised.
                entry.Text = arg.Contains(' ') ? arg.Substring(arg.IndexOf(' ') + 1) : "";
                return;
            case "pick" when Find<Picker>(page, arg.Split(' ')[0]) is Picker picker:
                var choice = arg.Contains(' ') ? arg.Substring(arg.IndexOf(' ') + 1) : "";
                var items = picker.ItemsSource?.Cast<object>().Select(o => o?.ToString()).ToList() ?? picker.Items.ToList();
                // The picker's list never opens; SelectedIndex is set directly. It is matched by
                // item text first, then read as a number, else set to -1.
                picker.SelectedIndex = items.IndexOf(choice) >= 0 ? items.IndexOf(choice) : int.TryParse(choice, out var i) ? i : -1;
                return;
            case "touch" when Find<SKCanvasView>(page, arg.Split(' ')[0]) is SKCanvasView canvas:
                var xy = arg.Substring(arg.IndexOf(' ') + 1).Split(',');
                canvas.SendTouch(new SKPoint(float.Parse(xy[0]), float.Parse(xy[1])));
                return;
        }
        Console.WriteLine("? " + Help);
    }

    // A visible view by its x:Name, else a label showing exactly this text, else by the text or image it shows.
    static T Find<T>(Page page, string what, Func<T, bool> can = null) where T : View
    {
        var views = Host.VisibleViews(page).OfType<T>().Where(v => can == null || can(v)).ToList();
        return views.FirstOrDefault(v => Host.NameOf(v) == what) ?? views.FirstOrDefault(v => Describe(v) is string d && d.StartsWith("\"" + what + "\""))
            ?? views.FirstOrDefault(v => Describe(v) is string d && d.Contains(what));
    }

    static void Show()
    {
        var page = Host.TopPage;
        Console.WriteLine("==== " + (page?.Title ?? page?.GetType().Name) + " ====");
        if (page == null) return;
        if (page.ToolbarItems.Count > 0) Console.WriteLine("toolbar: " + string.Join(" | ", page.ToolbarItems.Select(t => Named(t, t.Text))));
        foreach (var v in Host.VisibleViews(page))
            if (Describe(v) is string text) Console.WriteLine(Named(v, text));
        if (UserDialogs.LoadingTitle != null) Console.WriteLine("[loading] " + UserDialogs.LoadingTitle);
        foreach (var d in Host.Dialogs)
            Console.WriteLine((d.IsPrompt ? "[prompt] " : "[alert] ") + d.Title + " | " + d.Message + " | accept: " + d.Accept + " | cancel: " + d.Cancel);
        foreach (var said in TextToSpeech.Spoken) Console.WriteLine("[spoken] " + said);
        foreach (var uri in Host.OpenedUris) Console.WriteLine("[opened] " + uri);
        foreach (var file in Launcher.Opened) Console.WriteLine("[opened] " + file);
        TextToSpeech.Spoken.Clear(); Host.OpenedUris.Clear(); Launcher.Opened.Clear();
    }

    // Highlighted spans (a background other than the label's usual one) in [brackets].
    static string Spans(FormattedString text)
    {
        if (text == null) return null;
        var usual = text.Spans.GroupBy(s => s.BackgroundColor).OrderByDescending(g => g.Count()).FirstOrDefault()?.Key;
        return string.Concat(text.Spans.Select(s => s.BackgroundColor.Equals(usual) ? s.Text : "[" + s.Text + "]"));
    }

    static string Named(Element e, string text) => Host.NameOf(e) is string n ? n + ": " + text : text;

    static string Describe(Element v) => v switch
    {
        Label l => "\"" + (l.Text ?? Spans(l.FormattedText)) + "\"" + (l.GestureRecognizers.Count > 0 ? " (tap)" : ""),
        Entry e => "[entry] " + (e.Text is { Length: > 0 } t ? "\"" + t + "\"" : "(" + e.Placeholder + ")"),
        Button b => "[button] " + b.Text + (b.ImageSource is FileImageSource f ? " <" + f.File + ">" : ""),
        ImageButton ib => "[image button] <" + (ib.Source as FileImageSource)?.File + ">",
        Picker p => "[picker] " + p.Title + ": " + string.Join(" | ", p.ItemsSource?.Cast<object>() ?? p.Items) + (p.SelectedIndex >= 0 ? " (picked " + p.SelectedIndex + ")" : ""),
        SKCanvasView c => "[canvas " + c.WidthRequest + "x" + c.HeightRequest + "]",
        MarcTron.Plugin.Controls.MTAdView => "[ad banner]",
        _ => null
    };
}
