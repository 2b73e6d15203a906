// The device engine's resource table (what aapt and the resource compiler do on Android): resource ids and names from the
// app's generated Resource class, texts from Resources/values[-lang]/strings.xml, colours from values/colors.xml, views
// from Resources/layout/*.xml and menus from Resources/menu/*.xml, all read from the app's output folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidHost
{
    internal static class Res
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly Dictionary<int, (string Kind, string Name)> _byId = new Dictionary<int, (string, string)>();
        private static readonly Dictionary<string, int> _byName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Dictionary<string, string>> _strings = new Dictionary<string, Dictionary<string, string>>();
        private static Dictionary<string, string> _colors;
        private static Dictionary<string, Type> _types;
        private static int _nextId = 0x7f7f0000;

        public static string Dir => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Reads the ids of the app's Resource class and of the framework's Android.Resource.</summary>
        public static void Load(Assembly app)
        {
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedTypes().Length > 0);
            if (resource != null) Add(resource, "");
            Add(typeof(Android.Resource), "android:");
        }

        private static void Add(Type resource, string prefix)
        {
            foreach (var kind in resource.GetNestedTypes())
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)f.GetValue(null);
                    var name = prefix + kind.Name.ToLowerInvariant() + "/" + (prefix.Length > 0 ? Snake(f.Name) : f.Name);
                    _byName[name] = id;
                    if (prefix.Length == 0 || !_byId.ContainsKey(id)) _byId[id] = (prefix + kind.Name.ToLowerInvariant(), prefix.Length > 0 ? Snake(f.Name) : f.Name);
                }
        }

        private static string Snake(string name) => Regex.Replace(name, "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant();

        public static string Name(int id) => _byId.TryGetValue(id, out var v) ? v.Name : null;
        public static string Kind(int id) => _byId.TryGetValue(id, out var v) ? v.Kind : null;

        /// <summary>The id of a reference such as "@+id/name", "@string/name" or "@android:id/text1"; 0 when none.</summary>
        public static int Find(string reference)
        {
            var m = Regex.Match(reference ?? "", @"^@\+?(android:)?(\w+)/(\w+)$");
            if (!m.Success) return 0;
            var key = m.Groups[1].Value + m.Groups[2].Value + "/" + m.Groups[3].Value;
            if (_byName.TryGetValue(key, out var id)) return id;
            if (m.Groups[2].Value != "id") return 0;
            // An id declared only in a layout: Android gives it one too.
            id = ++_nextId;
            _byName[key] = id;
            _byId[id] = ("id", m.Groups[3].Value);
            return id;
        }

        public static int Identifier(string name, string kind) => _byName.TryGetValue(kind + "/" + name, out var id) ? id : 0;

        public static string GetString(int id, string language)
        {
            if (Kind(id) != "string") throw new Android.Content.Res.Resources.NotFoundException($"String resource ID #0x{id:x}");
            foreach (var table in new[] { Strings(language), Strings("") })
                if (table.TryGetValue(Name(id), out var text)) return text;
            throw new Android.Content.Res.Resources.NotFoundException($"String resource ID #0x{id:x} ({Name(id)})");
        }

        private static Dictionary<string, string> Strings(string language)
        {
            lock (_strings)
            {
                if (_strings.TryGetValue(language ?? "", out var table)) return table;
                table = new Dictionary<string, string>();
                var file = Path.Combine(Dir, string.IsNullOrEmpty(language) ? "values" : "values-" + language, "strings.xml");
                if (File.Exists(file))
                    foreach (var e in XDocument.Load(file).Root.Elements("string"))
                        table[(string)e.Attribute("name")] = e.Value;
                return _strings[language ?? ""] = table;
            }
        }

        public static int GetColor(int id)
        {
            if (_colors == null)
            {
                var file = Path.Combine(Dir, "values", "colors.xml");
                _colors = File.Exists(file) ? XDocument.Load(file).Root.Elements("color").ToDictionary(e => (string)e.Attribute("name"), e => e.Value.Trim()) : new Dictionary<string, string>();
            }
            var value = Kind(id) == "color" && _colors.TryGetValue(Name(id), out var v) ? v : null;
            if (value == null) throw new Android.Content.Res.Resources.NotFoundException($"Color resource ID #0x{id:x}");
            return ParseColor(value);
        }

        public static int ParseColor(string value)
        {
            if (value.StartsWith("@color/")) return GetColor(Find(value));
            // Only white and transparent are known here, and every other framework colour gives
            // opaque black. Android instead resolves each @android:color name to its own value.
            if (value.StartsWith("@android:color/")) return value.EndsWith("white") ? -1 : value.EndsWith("transparent") ? 0 : unchecked((int)0xff000000);
            var hex = value.TrimStart('#');
            if (hex.Length <= 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "ff" + hex;
            return unchecked((int)Convert.ToUInt32(hex, 16));
        }

        /// <summary>Builds the views of layout/&lt;name&gt;.xml with the given context.</summary>
        public static View Inflate(Context context, int layoutId)
        {
            var file = Path.Combine(Dir, "layout", Name(layoutId) + ".xml");
            if (Kind(layoutId) != "layout" || !File.Exists(file))
                throw new Android.Content.Res.Resources.NotFoundException($"Layout resource ID #0x{layoutId:x} ({Name(layoutId)}): no {file}");
            return Build(context, XDocument.Load(file).Root);
        }

        private static View Build(Context context, XElement e)
        {
            // The include element's own android:id and layout attributes are dropped here. Android
            // instead puts an include's id on the included root view.
            if (e.Name.LocalName == "include") return Inflate(context, Find((string)e.Attribute("layout")));
            var type = WidgetType(e.Name.LocalName);
            // For an unknown tag, Android fails inflation with an InflateException, whereas this
            // stub logs the tag and substitutes a plain view. A <merge> root with children
            // therefore also becomes a LinearLayout.
            if (type == null)
            {
                Console.Error.WriteLine($"layout: no view class {e.Name.LocalName}; a plain view stands in");
                type = e.HasElements ? typeof(Android.Widget.LinearLayout) : typeof(View);
            }
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) })
                ?? throw new InvalidOperationException($"{type.FullName} has no (Context, IAttributeSet) constructor");
            View view;
            try { view = (View)ctor.Invoke(new object[] { context, new XmlAttributes(e) }); }
            catch (TargetInvocationException t) { throw t.InnerException; }
            foreach (var child in e.Elements())
                ((ViewGroup)view).AddView(Build(context, child));
            return view;
        }

        public static Type WidgetType(string name)
        {
            if (_types == null)
            {
                var types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    Type[] list;
                    try { list = a.GetExportedTypes(); } catch { continue; }
                    foreach (var t in list.Where(t => typeof(View).IsAssignableFrom(t) && t.FullName != null)) types.TryAdd(t.FullName, t);
                }
                _types = types;
            }
            if (name.Contains('.')) return _types.TryGetValue(name, out var full) ? full : null;
            foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                if (_types.TryGetValue(ns + name, out var t)) return t;
            return null;
        }

        /// <summary>A menu resource: its items' ids, titles and visibility.</summary>
        public static IEnumerable<(int Id, string Title, bool Visible, bool Enabled)> Menu(Context context, int menuId)
        {
            var file = Path.Combine(Dir, "menu", Name(menuId) + ".xml");
            if (Kind(menuId) != "menu" || !File.Exists(file))
                throw new Android.Content.Res.Resources.NotFoundException($"Menu resource ID #0x{menuId:x} ({Name(menuId)}): no {file}");
            // Items of submenus are flattened into this one list, and groups are ignored. Android
            // instead keeps a submenu's items under their parent item.
            foreach (var item in XDocument.Load(file).Descendants("item"))
            {
                string A(string n) => (string)item.Attribute(XName.Get(n, AndroidNs));
                yield return (Find(A("id")), Text(context, A("title")), A("visible") != "false", A("enabled") != "false");
            }
        }

        /// <summary>A literal text or a "@string/name" reference.</summary>
        public static string Text(Context context, string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value;
            return context.Resources.GetString(Find(value));
        }
    }

    /// <summary>The attributes of one layout element.</summary>
    internal sealed class XmlAttributes : Java.Lang.Object, IAttributeSet
    {
        private readonly XElement _element;
        public XmlAttributes(XElement element) { _element = element; }
        public string GetAttributeValue(string namespaceUri, string name) => (string)_element.Attribute(XName.Get(name, namespaceUri ?? ""));
    }
}
