// Stand-in for Xamarin.Forms (not served here): the controls FindWiz uses, holding their values and raising their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    [ContentProperty("Text")]
    public class Label : View
    {
        string text;
        FormattedString formattedText;

        // As in XF, Text and FormattedText replace each other.
        public string Text { get => text; set { text = value; if (value != null) FormattedText = null; } }
        public FormattedString FormattedText
        {
            get => formattedText;
            set { formattedText = value; if (value != null) { text = null; value.Parent = this; } }
        }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public FontAttributes FontAttributes { get; set; }
        public string FontFamily { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public TextDecorations TextDecorations { get; set; }
        public LineBreakMode LineBreakMode { get; set; } = LineBreakMode.WordWrap;
        public int MaxLines { get; set; } = -1;
        public override IEnumerable<Element> LogicalChildren => formattedText == null ? Enumerable.Empty<Element>() : new[] { formattedText };
    }

    [ContentProperty("Spans")]
    public class FormattedString : Element
    {
        public FormattedString() { Spans = new ElementCollection<Span>(this); }
        public IList<Span> Spans { get; }
        public override IEnumerable<Element> LogicalChildren => Spans;
        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
        public static implicit operator FormattedString(string text) => new FormattedString { Spans = { new Span { Text = text } } };
    }

    [ContentProperty("Text")]
    public class Span : Element
    {
        public string Text { get; set; } = "";
        public Color TextColor { get; set; } = Color.Default;
        [Obsolete("Foreground is obsolete as of version 3.1.0. Please use the TextColor property instead.")]
        public Color ForegroundColor { get => TextColor; set => TextColor = value; }
        public Color BackgroundColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        public FontAttributes FontAttributes { get; set; }
        public string FontFamily { get; set; }
        public TextDecorations TextDecorations { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public interface IButtonController
    {
        void SendClicked();
        void SendPressed();
        void SendReleased();
    }

    public class Button : View, IButtonController
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public Color BorderColor { get; set; } = Color.Default;
        public double BorderWidth { get; set; } = -1;
        public int CornerRadius { get; set; } = -1;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Button));
        public FontAttributes FontAttributes { get; set; }
        public string FontFamily { get; set; }
        public Thickness Padding { get; set; }
        public ImageSource ImageSource { get; set; }
        [Obsolete("Image is obsolete as of 4.0.0. Please use ImageSource instead.")]
        public FileImageSource Image { get => ImageSource as FileImageSource; set => ImageSource = value; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }

        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        // Runs the Clicked handlers (and Command) at once, as a tap does.
        public void SendClicked()
        {
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
        public void SendPressed() => Pressed?.Invoke(this, EventArgs.Empty);
        public void SendReleased() => Released?.Invoke(this, EventArgs.Empty);
    }

    public class ImageButton : View, IButtonController
    {
        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
        public Color BorderColor { get; set; } = Color.Default;
        public double BorderWidth { get; set; } = -1;
        public int CornerRadius { get; set; } = -1;
        public Thickness Padding { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }

        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        public void SendClicked()
        {
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
        public void SendPressed() => Pressed?.Invoke(this, EventArgs.Empty);
        public void SendReleased() => Released?.Invoke(this, EventArgs.Empty);
    }

    public class Entry : View
    {
        string text;

        // Null until set, as in XF; TextChanged follows every change, from code too.
        public string Text
        {
            get => text;
            set
            {
                if (text == value) return;
                var old = text;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
            }
        }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Completed;
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);

        public string Placeholder { get; set; }
        public Color PlaceholderColor { get; set; } = Color.Default;
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Entry));
        public FontAttributes FontAttributes { get; set; }
        public string FontFamily { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public int MaxLength { get; set; } = int.MaxValue;
        public Keyboard Keyboard { get; set; } = Keyboard.Default;
        public bool IsPassword { get; set; }
        public bool IsReadOnly { get; set; }
    }

    public class Picker : View
    {
        IList itemsSource;
        int selectedIndex = -1;
        object selectedItem;

        public string Title { get; set; }
        public Color TitleColor { get; set; } = Color.Default;
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Picker));
        public FontAttributes FontAttributes { get; set; }
        public IList<string> Items { get; } = new List<string>();
        public event EventHandler SelectedIndexChanged;

        public IList ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                Items.Clear();
                foreach (var i in value ?? new object[0]) Items.Add(i?.ToString());
                SelectedIndex = -1;
            }
        }

        IList Choices => itemsSource ?? (IList)Items;

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                value = Math.Max(-1, Math.Min(value, Choices.Count - 1));
                if (value == selectedIndex) return;
                selectedIndex = value;
                selectedItem = value < 0 ? null : Choices[value];
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // An item that is not among the choices leaves nothing selected (SelectedIndex -1).
        public object SelectedItem
        {
            get => selectedItem;
            set { selectedItem = value; SelectedIndex = Choices.IndexOf(value); }
        }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class BoxView : View
    {
        public Color Color { get; set; } = Color.Default;
        public double CornerRadius { get; set; }
    }
}
