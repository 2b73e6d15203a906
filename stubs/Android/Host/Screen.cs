// The device's view of the screen (no Android counterpart): what the top activity and its open windows show, as
// stable text lines, and the search for a view by its id name.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;

namespace AndroidHost
{
    internal static class Screen
    {
        public static string Quote(string text) => "\"" + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";

        public static string IdName(View v) => v.Id == View.NoId ? "-" : Res.Name(v.Id) ?? "#" + v.Id;

        /// <summary>The texts a view shows, in order, joined with " | ".</summary>
        public static string Texts(View root) =>
            root == null ? "" : string.Join(" | ", Walk(root, true).OfType<TextView>().Select(t => t.Text.Replace("\n", "\\n")).Where(t => t.Length > 0));

        /// <summary>The view and what it holds: hidden views are left out when shownOnly; a pager shows its page, a list
        /// its rows.</summary>
        public static IEnumerable<View> Walk(View v, bool shownOnly)
        {
            if (shownOnly && v.Visibility != ViewStates.Visible) yield break;
            yield return v;
            IEnumerable<View> children = v is ViewPager pager ? new[] { pager.CurrentPage }.Where(p => p != null) : v.Children;
            if (v is ListView list) children = children.Concat(Rows(list));
            foreach (var child in children)
                foreach (var d in Walk(child, shownOnly)) yield return d;
        }

        /// <summary>
        /// Every row is built afresh with no view to recycle, unlike Android's ListView, which
        /// builds only the rows on screen and hands old ones back for reuse.
        /// </summary>
        public static List<View> Rows(ListView list) =>
            Enumerable.Range(0, list.Adapter?.Count ?? 0).Select(i => list.Adapter.GetView(i, null, list)).ToList();

        public static List<View> Items(IAdapter adapter, ViewGroup parent) =>
            Enumerable.Range(0, adapter?.Count ?? 0).Select(i => adapter.GetView(i, null, parent)).ToList();

        public static List<IHostWindow> Windows()
        {
            var top = Host.Top;
            return Host.OpenWindows().Where(w => !(w.Owner is Activity a) || a == top).ToList();
        }

        /// <summary>Where the user's finger can reach: the top modal window alone, else the popups then the activity.</summary>
        public static List<View> Roots()
        {
            var windows = Windows();
            var modal = windows.LastOrDefault(w => w.Modal);
            if (modal != null) return new List<View> { modal.Content };
            var roots = windows.AsEnumerable().Reverse().Select(w => w.Content).Where(c => c != null).ToList();
            if (Host.Top != null) roots.Add(Host.Top.Window.DecorView);
            return roots;
        }

        public static List<View> Find(string idName) =>
            Roots().SelectMany(r => Walk(r, false)).Where(v => v.Id != View.NoId && Res.Name(v.Id) == idName).ToList();

        public static List<string> Show()
        {
            var lines = new List<string>();
            var top = Host.Top;
            lines.Add("activity: " + (top == null ? "none" : top.GetType().Name));
            if (top == null) return lines;
            string title;
            try { title = (top as AppCompatActivity)?.SupportActionBar?.Title ?? top.Title; }
            catch (Exception e) { title = e.Message; }
            if (!string.IsNullOrEmpty(title)) lines.Add("title: " + title);
            Lines(top.Window.Content, 1, lines);
            foreach (var item in top.OptionsMenu?.Items ?? new List<Android.Views.MenuItem>())
                lines.Add($"menu: {Res.Name(item.ItemId) ?? "#" + item.ItemId} {Quote(item.Title)}" + (item.IsVisible ? "" : " hidden") + (item.IsEnabled ? "" : " disabled"));
            foreach (var w in Windows())
            {
                lines.Add($"{w.Kind}: {w.Text}");
                if (w.Content != null && w.Kind != "loading") Lines(w.Content, 1, lines);
            }
            if (Host.KeyboardShown) lines.Add("keyboard: shown");
            return lines;
        }

        private static void Lines(View v, int depth, List<string> lines)
        {
            bool printed = v.Id != View.NoId && v.Id != Android.Resource.Id.Content || v is TextView t && t.Text.Length > 0;
            if (printed) lines.Add(new string(' ', depth * 2) + Describe(v));
            if (v.Visibility != ViewStates.Visible) return;
            int inner = printed ? depth + 1 : depth;
            switch (v)
            {
                case ListView list:
                    var rows = Rows(list);
                    for (int i = 0; i < rows.Count; i++) lines.Add($"{new string(' ', inner * 2)}[{i}] {Texts(rows[i])}");
                    return;
                case Spinner spinner:
                    var items = Items(spinner.Adapter, spinner);
                    for (int i = 0; i < items.Count; i++)
                    {
                        var row = i == spinner.SelectedItemPosition ? spinner.SelectedView : items[i];
                        lines.Add($"{new string(' ', inner * 2)}[{i}] {Texts(row)}" + ErrorOf(row));
                    }
                    return;
                case AutoCompleteTextView field when field.Adapter != null && (field.IsPopupShowing || field.Adapter.Count <= 30):
                    var lineItems = Items(field.Adapter, null);
                    for (int i = 0; i < lineItems.Count; i++) lines.Add($"{new string(' ', inner * 2)}[{i}] {Texts(lineItems[i])}");
                    return;
                case ViewPager pager:
                    if (pager.CurrentPage != null) Lines(pager.CurrentPage, inner, lines);
                    return;
            }
            foreach (var child in v.Children) Lines(child, inner, lines);
        }

        private static string ErrorOf(View v) => v is TextView { Error: not null } e ? " error=" + Quote(e.Error) : "";

        private static string Describe(View v)
        {
            var s = IdName(v) + " " + v.GetType().Name;
            if (v is TextView t)
            {
                if (t.Text.Length > 0) s += " " + Quote(t.Text);
                else if (!string.IsNullOrEmpty(t.Hint)) s += " hint=" + Quote(t.Hint);
            }
            if (v.Visibility == ViewStates.Invisible) s += " hidden";
            if (v.Visibility == ViewStates.Gone) s += " gone";
            if (!v.Enabled) s += " disabled";
            if (v is CompoundButton { Checked: true }) s += " checked";
            if (v.IsFocused) s += " focused";
            s += ErrorOf(v);
            switch (v)
            {
                case Spinner sp: s += $" selected={sp.SelectedItemPosition}"; break;
                case ListView lv: s += $" items={lv.Count}"; break;
                case AutoCompleteTextView ac when ac.Adapter != null: s += $" items={ac.Adapter.Count}" + (ac.IsPopupShowing ? " dropdown" : ""); break;
                case RatingBar rb: s += $" rating={rb.Rating}"; break;
                case ProgressBar pb: s += $" progress={pb.Progress}"; break;
                case WebView wv when wv.Url != null: s += " url=" + wv.Url; break;
                case ImageView iv when iv.ImageResource != 0: s += " image=" + (Res.Name(iv.ImageResource) ?? "#" + iv.ImageResource); break;
                case ViewPager vp when vp.Adapter != null: s += $" page={vp.CurrentItem + 1}/{vp.Adapter.Count}"; break;
                case Toolbar tb when !string.IsNullOrEmpty(tb.Title): s += " title=" + Quote(tb.Title); break;
            }
            return s;
        }
    }
}
