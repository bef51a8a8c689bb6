// Stand-in for Xamarin.Forms (not served here): bindable objects, elements, views and layouts (values only, no drawing).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        internal BindingPropertyChangedDelegate Changed;

        BindableProperty(string name, Type returnType, Type declaringType, object defaultValue, BindingPropertyChangedDelegate changed)
        {
            PropertyName = name; ReturnType = returnType; DeclaringType = declaringType; Changed = changed;
            DefaultValue = defaultValue ?? (returnType.IsValueType ? Activator.CreateInstance(returnType) : null);
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null) =>
            new BindableProperty(propertyName, returnType, declaringType, defaultValue, propertyChanged);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null) =>
            new BindableProperty(propertyName, returnType, declaringType, defaultValue, propertyChanged);
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        readonly List<(PropertyInfo target, string path)> bindings = new List<(PropertyInfo, string)>();
        object bindingContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        public object GetValue(BindableProperty property) => values.TryGetValue(property, out var v) ? v : property.DefaultValue;

        public void SetValue(BindableProperty property, object value)
        {
            var old = GetValue(property);
            values[property] = value;
            if (Equals(old, value)) return;
            property.Changed?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
        }

        public void ClearValue(BindableProperty property) => values.Remove(property);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public object BindingContext
        {
            get => bindingContext;
            set
            {
                if (bindingContext is INotifyPropertyChanged oldSource) oldSource.PropertyChanged -= SourceChanged;
                bindingContext = value;
                if (value is INotifyPropertyChanged source) source.PropertyChanged += SourceChanged;
                foreach (var b in bindings) ApplyBinding(b.target, b.path);
                OnBindingContextChanged();
            }
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        // {Binding path} from XAML: the target property follows BindingContext.path.
        internal void AddBinding(PropertyInfo target, string path)
        {
            bindings.Add((target, path));
            ApplyBinding(target, path);
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var b in bindings.Where(b => e.PropertyName == null || e.PropertyName == b.path)) ApplyBinding(b.target, b.path);
        }

        void ApplyBinding(PropertyInfo target, string path)
        {
            var source = bindingContext?.GetType().GetProperty(path);
            if (source != null) target.SetValue(this, source.GetValue(bindingContext));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public abstract class Element : BindableObject
    {
        internal string XName;
        internal Dictionary<string, object> NameScope;

        public Element Parent { get; set; }
        public string StyleId { get; set; }
        public string AutomationId { get; set; }
        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected Element()
        {
            if (Application.Current?.Resources.TryGetValue(GetType().FullName, out var s) == true && s is Style style) style.ApplyTo(this);
        }

        public object FindByName(string name)
        {
            for (var e = this; e != null; e = e.Parent)
                if (e.NameScope != null && e.NameScope.TryGetValue(name, out var o)) return o;
            return null;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }

    // Children that know their parent.
    public class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;
        public ElementCollection(Element owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); item.Parent = owner; }
        protected override void SetItem(int index, T item) { this[index].Parent = null; base.SetItem(index, item); item.Parent = owner; }
        protected override void RemoveItem(int index) { this[index].Parent = null; base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var i in this) i.Parent = null; base.ClearItems(); }
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        INavigation navigation;
        ResourceDictionary resources;
        Style style;

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public bool InputTransparent { get; set; }
        public double Opacity { get; set; } = 1;
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public double MinimumWidthRequest { get; set; } = -1;
        public double MinimumHeightRequest { get; set; } = -1;
        // No layout is done here, so sizes stay at XF's "not laid out yet" value.
        public double Width { get; protected set; } = -1;
        public double Height { get; protected set; } = -1;
        public INavigation Navigation => navigation ??= new PageNavigation(this);
        public ResourceDictionary Resources { get => resources ??= new ResourceDictionary(); set => resources = value; }
        public Style Style { get => style; set { style = value; value?.ApplyTo(this); } }
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public Thickness Margin { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }
        public bool IsClippedToBounds { get; set; }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ElementCollection<T> children;
        protected Layout() { children = MakeChildren(); }
        internal virtual ElementCollection<T> MakeChildren() => new ElementCollection<T>(this);
        public IList<T> Children => children;
        public override IEnumerable<Element> LogicalChildren => children;
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        View content;
        public View Content { get => content; set { if (content != null) content.Parent = null; content = value; if (value != null) value.Parent = this; } }
        public override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new[] { content };
    }

    public class Frame : ContentView
    {
        public Frame() { Padding = 20; }
        public Color BorderColor { get; set; } = Color.Default;
        public bool HasShadow { get; set; } = true;
        public float CornerRadius { get; set; } = -1;
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        View content;
        public View Content { get => content; set { if (content != null) content.Parent = null; content = value; if (value != null) value.Parent = this; } }
        public ScrollOrientation Orientation { get; set; }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }
        // The element last scrolled to (no layout here, so no offsets for it).
        public Element ScrolledTo { get; private set; }
        public override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new[] { content };

        public Task ScrollToAsync(double x, double y, bool animated)
        {
            ScrollX = x; ScrollY = y; ScrolledTo = null;
            return Task.CompletedTask;
        }

        // As in XF, a null element or one outside this ScrollView throws at once.
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            var e = element;
            while (e != null && e != this) e = e.Parent;
            if (e == null) throw new ArgumentException("element does not belong to this ScrollView", nameof(element));
            ScrolledTo = element;
            return Task.CompletedTask;
        }
    }

    public interface IGridList<T> : IList<T> where T : View
    {
        void Add(View view, int left, int top);
        void Add(View view, int left, int right, int top, int bottom);
    }

    public class RowDefinition { public GridLength Height { get; set; } = GridLength.Star; }
    public class ColumnDefinition { public GridLength Width { get; set; } = GridLength.Star; }
    public class DefinitionCollection<T> : Collection<T> { }
    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition> { }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);

        public static int GetRow(BindableObject b) => (int)b.GetValue(RowProperty);
        public static int GetColumn(BindableObject b) => (int)b.GetValue(ColumnProperty);
        public static int GetRowSpan(BindableObject b) => (int)b.GetValue(RowSpanProperty);
        public static int GetColumnSpan(BindableObject b) => (int)b.GetValue(ColumnSpanProperty);
        public static void SetRow(BindableObject b, int value) => b.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject b, int value) => b.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject b, int value) => b.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject b, int value) => b.SetValue(ColumnSpanProperty, value);

        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public double RowSpacing { get; set; } = 6;
        public double ColumnSpacing { get; set; } = 6;
        public new IGridList<View> Children => (IGridList<View>)base.Children;
        internal override ElementCollection<View> MakeChildren() => new GridChildren(this);

        sealed class GridChildren : ElementCollection<View>, IGridList<View>
        {
            public GridChildren(Element owner) : base(owner) { }
            public void Add(View view, int left, int top) => Add(view, left, left + 1, top, top + 1);
            public void Add(View view, int left, int right, int top, int bottom)
            {
                SetRow(view, top); SetColumn(view, left);
                SetRowSpan(view, bottom - top); SetColumnSpan(view, right - left);
                Add(view);
            }
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
        // Implicit styles are kept under their target type's full name, as in XF.
        public void Add(Style implicitStyle) => this[implicitStyle.TargetType.FullName] = implicitStyle;
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public bool ApplyToDerivedTypes { get; set; }

        internal void ApplyTo(BindableObject target)
        {
            foreach (var s in Setters)
            {
                var p = target.GetType().GetProperty(s.Property.PropertyName);
                if (p?.CanWrite == true) p.SetValue(target, s.Value);
                else target.SetValue(s.Property, s.Value);
            }
        }
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public event EventHandler Tapped;
        public int NumberOfTapsRequired { get; set; } = 1;
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }

        // Raised by the host when the user taps `sender`; one recognizer may serve many views.
        public void SendTapped(View sender)
        {
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }
}
