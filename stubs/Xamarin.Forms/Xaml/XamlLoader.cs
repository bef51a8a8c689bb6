// Stand-in for Xamarin.Forms.Xaml's run-time loader (not served here): InitializeComponent() builds the objects
// of the class's embedded XAML by reflection (properties, events, names, resources, styles, markup extensions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var id = callingType.Assembly.GetCustomAttributes<XamlResourceIdAttribute>().First(a => a.Type == callingType).ResourceId;
            using var stream = callingType.Assembly.GetManifestResourceStream(id);
            var xaml = XDocument.Load(stream, LoadOptions.SetLineInfo).Root;
            new XamlLoader(view, callingType.Assembly).Fill(view, xaml);
            return view;
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo where)
            : base(where?.HasLineInfo() == true ? $"Position {where.LineNumber}:{where.LinePosition}. {message}" : message) { }
    }

    sealed class XamlLoader
    {
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml", Forms = "http://xamarin.com/schemas/2014/forms";
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        readonly object root;
        readonly List<Assembly> assemblies = new List<Assembly> { typeof(Element).Assembly };
        readonly List<ResourceDictionary> scopes = new List<ResourceDictionary>();

        public XamlLoader(object root, Assembly assembly)
        {
            this.root = root;
            assemblies.Add(assembly);
            foreach (var name in assembly.GetReferencedAssemblies())
                try { assemblies.Add(Assembly.Load(name)); } catch (Exception) { }
        }

        // Attributes, then property elements and content, in document order.
        public void Fill(object obj, XElement e)
        {
            foreach (var a in e.Attributes())
            {
                if (a.IsNamespaceDeclaration) continue;
                if (a.Name.Namespace == X && a.Name.LocalName == "Name") Name(obj, a.Value);
                if (a.Name.Namespace == XNamespace.None) Set(obj, a.Name.LocalName, a.Value, e);
            }
            var content = new List<XElement>();
            foreach (var c in e.Elements())
            {
                if (c.Name.LocalName.Contains('.')) SetElement(obj, c);
                else content.Add(c);
            }
            var contentProperty = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>()?.Name;
            if (obj is ResourceDictionary dictionary) content.ForEach(c => AddResource(dictionary, c));
            else if (content.Count > 0) Put(obj, Prop(obj, contentProperty, e), content.Select(Build).ToList(), e);
            else if (!e.HasElements && e.Value.Trim().Length > 0 && contentProperty != null) Set(obj, contentProperty, e.Value.Trim(), e);
        }

        object Build(XElement e)
        {
            var type = TypeOf(e.Name, e);
            if (!e.HasElements && (type.IsValueType || type == typeof(string))) return Convert(e.Value.Trim(), type, e);
            if (type == typeof(Style)) return BuildStyle(e);
            var obj = Activator.CreateInstance(type);
            if (obj is ResourceDictionary d) scopes.Add(d);
            // Implicit styles are looked up here only in resource dictionaries built during this
            // load, by the exact type's full name; Xamarin.Forms also looks in the element's
            // ancestors and the application resources.
            if (obj is BindableObject b)
                foreach (var scope in Enumerable.Reverse(scopes))
                    if (scope.TryGetValue(type.FullName, out var s) && s is Style style) { style.ApplyTo(b); break; }
            Fill(obj, e);
            return obj;
        }

        /// <summary>
        /// Only TargetType and Setter children with Property and Value attributes are read in this
        /// stub; Xamarin.Forms also handles BasedOn, ApplyToDerivedTypes, Triggers and setter
        /// values written as property elements.
        /// </summary>
        Style BuildStyle(XElement e)
        {
            var style = new Style(TypeByName((string)e.Attribute("TargetType"), e));
            foreach (var s in e.Elements())
            {
                var name = (string)s.Attribute("Property");
                var field = style.TargetType.GetField(name + "Property", Statics)?.GetValue(null) as BindableProperty;
                var type = style.TargetType.GetProperty(name)?.PropertyType ?? field?.ReturnType ?? throw new XamlParseException($"No property {name} on {style.TargetType}", s);
                style.Setters.Add(new Setter { Property = field ?? BindableProperty.Create(name, type, style.TargetType), Value = Value((string)s.Attribute("Value"), type, s) });
            }
            return style;
        }

        void AddResource(ResourceDictionary dictionary, XElement e)
        {
            var value = Build(e);
            var key = (string)e.Attribute(XName.Get("Key", X));
            if (key == null && value is Style style) dictionary.Add(style);
            else dictionary[key] = value;
        }

        void Name(object obj, string name)
        {
            var scope = ((Element)root).NameScope ??= new Dictionary<string, object>();
            scope[name] = obj;
            if (obj is Element element) element.XName = name;
        }

        // An attribute: attached property (Owner.Name), event (the root's handler, private ones too) or property.
        void Set(object obj, string name, string raw, XElement e)
        {
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                var bp = Attached(TypeOf(e.GetDefaultNamespace() + name.Substring(0, dot), e), name.Substring(dot + 1), e);
                ((BindableObject)obj).SetValue(bp, Value(raw, bp.ReturnType, e));
                return;
            }
            var ev = obj.GetType().GetEvent(name);
            if (ev != null)
            {
                var handler = root.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == raw)
                    ?? throw new XamlParseException($"No method {raw} on {root.GetType()}", e);
                ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, handler));
                return;
            }
            var p = Prop(obj, name, e);
            // Only a bare path is taken from a binding here; the Binding extension of
            // Xamarin.Forms also reads Mode, Converter, StringFormat, Source and other options.
            if (raw.StartsWith("{Binding")) ((BindableObject)obj).AddBinding(p, raw.Substring(8).Trim(' ', '}').Replace("Path=", ""));
            else p.SetValue(obj, Value(raw, p.PropertyType, e));
        }

        // A property element: an attached property, or a property set to its one value or filled with its values.
        void SetElement(object obj, XElement pe)
        {
            var local = pe.Name.LocalName;
            int dot = local.IndexOf('.');
            var owner = TypeOf(pe.Name.Namespace + local.Substring(0, dot), pe);
            var name = local.Substring(dot + 1);
            if (!owner.IsInstanceOfType(obj))
            {
                ((BindableObject)obj).SetValue(Attached(owner, name, pe), Build(pe.Elements().Single()));
                return;
            }
            var p = Prop(obj, name, pe);
            if (p.PropertyType == typeof(ResourceDictionary) && pe.Elements().Count() != 1)
                foreach (var c in pe.Elements()) AddResource((ResourceDictionary)p.GetValue(obj), c);
            else Put(obj, p, pe.Elements().Select(Build).ToList(), pe);
        }

        void Put(object obj, PropertyInfo p, List<object> values, XElement e)
        {
            if (values.Count == 1 && p.CanWrite && p.PropertyType.IsInstanceOfType(values[0])) { p.SetValue(obj, values[0]); return; }
            var list = p.GetValue(obj) as IList ?? throw new XamlParseException($"Cannot add to {p.Name}", e);
            foreach (var v in values) list.Add(v);
        }

        object Value(string raw, Type type, XElement e)
        {
            if (!raw.StartsWith("{") || raw.StartsWith("{}")) return Convert(raw.StartsWith("{}") ? raw.Substring(2) : raw, type, e);
            var body = raw.Trim('{', '}', ' ');
            int sp = body.IndexOf(' ');
            var ext = sp < 0 ? body : body.Substring(0, sp);
            var arg = sp < 0 ? "" : body.Substring(sp + 1).Trim();
            object value;
            // Only StaticResource, x:Static and OnIdiom are handled in this stub, and any other
            // extension throws; Xamarin.Forms also supports extensions such as DynamicResource,
            // x:Reference and OnPlatform.
            switch (ext.Substring(ext.IndexOf(':') + 1))
            {
                case "StaticResource":
                    // StaticResource searches every dictionary built so far in this load, newest
                    // first, then the application's; Xamarin.Forms searches only the dictionaries
                    // of the element's ancestors before the application's.
                    value = Enumerable.Reverse(scopes).Append(Application.Current?.Resources).FirstOrDefault(d => d?.ContainsKey(arg) == true)?[arg]
                        ?? throw new XamlParseException($"StaticResource not found for key {arg}", e);
                    break;
                case "Static":
                    int dot = arg.LastIndexOf('.');
                    var owner = TypeByName(arg.Substring(0, dot), e);
                    var member = arg.Substring(dot + 1);
                    value = owner.GetField(member, Statics)?.GetValue(null) ?? owner.GetProperty(member, Statics)?.GetValue(null);
                    break;
                case "OnIdiom":
                    var options = arg.Split(',').Select(o => o.Split('=')).ToDictionary(o => o[0].Trim(), o => o[1].Trim());
                    value = options.TryGetValue(Device.Idiom.ToString(), out var v) || options.TryGetValue("Default", out v) ? v : null;
                    if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
                    break;
                default: throw new XamlParseException("Markup extension not supported: " + raw, e);
            }
            return value is string s && type != typeof(string) && type != typeof(object) ? Convert(s, type, e) : value;
        }

        // The few value kinds FindWiz's XAML holds: enums, numbers (and named font sizes), colours, static members
        // by name (LayoutOptions, Keyboard, Easing, named colours), Thickness, GridLength, image files, types.
        object Convert(string s, Type type, XElement e)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) return s;
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(bool)) return bool.Parse(s);
            if (type == typeof(Type)) return TypeByName(s, e);
            // Any double that does not parse as a number is taken as a NamedSize sized for Label;
            // Xamarin.Forms accepts named sizes only on font size properties and sizes them for
            // the element's own type.
            if (type == typeof(double) && !double.TryParse(s, NumberStyles.Float, inv, out _)) return Device.GetNamedSize(Enum.Parse<NamedSize>(s), typeof(Label));
            if (type.IsPrimitive) return System.Convert.ChangeType(s, type, inv);
            var named = type.GetField(s, Statics)?.GetValue(null) ?? type.GetProperty(s, Statics)?.GetValue(null);
            if (type.IsInstanceOfType(named)) return named;
            if (type == typeof(Color)) return Color.FromHex(s);
            if (type == typeof(Thickness))
            {
                var n = s.Split(',').Select(x => double.Parse(x, inv)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
                return s.EndsWith("*") ? new GridLength(s.Length == 1 ? 1 : double.Parse(s.TrimEnd('*'), inv), GridUnitType.Star) : new GridLength(double.Parse(s, inv));
            if (type.IsAssignableFrom(typeof(FileImageSource))) return new FileImageSource { File = s };
            throw new XamlParseException($"Cannot convert \"{s}\" to {type}", e);
        }

        PropertyInfo Prop(object obj, string name, XElement e) =>
            obj.GetType().GetProperties().FirstOrDefault(p => p.Name == name) ?? throw new XamlParseException($"No property {name} on {obj.GetType()}", e);

        BindableProperty Attached(Type owner, string name, XElement e) =>
            owner.GetField(name + "Property", Statics)?.GetValue(null) as BindableProperty ?? throw new XamlParseException($"No attached property {owner.Name}.{name}", e);

        // "prefix:Name" or "Name" (default namespace), as written in TargetType and x:Static.
        Type TypeByName(string name, XElement e)
        {
            int colon = name.IndexOf(':');
            var ns = colon < 0 ? e.GetDefaultNamespace() : e.GetNamespaceOfPrefix(name.Substring(0, colon));
            return TypeOf(ns + name.Substring(colon + 1), e);
        }

        // The forms namespace is Xamarin.Forms; "clr-namespace:N;assembly=A" is N in any referenced assembly.
        Type TypeOf(XName name, XElement e)
        {
            var ns = name.NamespaceName == Forms ? "Xamarin.Forms" : name.NamespaceName.Replace("clr-namespace:", "").Split(';')[0];
            return assemblies.Select(a => a.GetType(ns + "." + name.LocalName)).FirstOrDefault(t => t != null)
                ?? throw new XamlParseException("Type not found: " + name, e);
        }
    }
}
