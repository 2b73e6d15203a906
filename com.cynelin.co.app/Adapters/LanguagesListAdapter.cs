/*
 * Shows a filterable list of languages, each row giving a native name above an English name. The
 * adapter keeps the full list it was given and a separate working list, and Count, the indexer,
 * GetView and GetPosition all read the working list. Filter hands out one lazily created
 * LanguagesFilter. Its PerformFiltering searches the full list, and PublishResults swaps in the
 * matching subset and tells the list view to redraw. Matches travel between those two steps as
 * Java objects, which are disposed once copied back.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Cynelin.Mobile.Business.Helpers;

namespace com.cynelin.co.app.Adapters
{
    public class LanguagesListAdapter : BaseAdapter<LanguageInfo>, IFilterable
    {
        /// <summary>
        /// The full source list. Filtering always searches this list, so widening a search after
        /// narrowing it brings earlier rows back.
        /// </summary>
        IList<LanguageInfo> _items;
        /// <summary>
        /// The rows currently shown. PublishResults replaces this list and never touches _items.
        /// </summary>
        IList<LanguageInfo> _filteredItems;

        Activity context;
        LanguagesFilter _filter;

        public LanguagesListAdapter(IList<LanguageInfo> items, Activity context) : base()
        {
            _items = items;
            // ToList makes a separate list, so both fields start with the same entries but
            // replacing one leaves the other alone.
            _filteredItems = items.ToList();
            this.context = context;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.ListItem_Language, null);
            }

            var textView = view.FindViewById<TextView>(Android.Resource.Id.Text1);
            var secondTextView = view.FindViewById<TextView>(Android.Resource.Id.Text2);

            // A null entry is a placeholder row shown as a dimmed prompt with an empty second line,
            // so a recycled view keeps no old English name.
            if (_filteredItems[position] == null)
            {
                textView.Alpha = 0.3f;
                textView.Text = context.GetString(Resource.String.selectLanguage);
                secondTextView.Text = string.Empty;
            }
            else
            {
                textView.Alpha = 1f;
                textView.Text = _filteredItems[position].NativeName;
                secondTextView.Text = _filteredItems[position].EnglishName;
            }

            return view;
        }

        public override int Count
        {
            get
            {
                return _filteredItems.Count; 
            }
        }

        public override LanguageInfo this[int position]
        {
            get
            {
                return _filteredItems[position];
            }
        }

        /// <summary>
        /// Searches only the currently filtered rows, so the index is a position in the list as
        /// shown, or -1 when the culture is not among them. CompareTo here is LanguageInfo's own
        /// method and returns a bool.
        /// </summary>
        public int GetPosition(string userCulture)
        {
            for (int i = 0; i < _filteredItems.Count; i++)
            {
                if (_filteredItems[i].CompareTo(userCulture))
                {
                    return i;
                }
            }

            return -1;
        }

        public Android.Widget.Filter Filter
        {
            // Created on first access and reused afterwards, so every caller gets the same filter
            // bound to this adapter.
            get { return _filter ?? (_filter = new LanguagesFilter (this)); }
        }

        class LanguagesFilter : Android.Widget.Filter
        {
            readonly LanguagesListAdapter _adapter;
            public LanguagesFilter(LanguagesListAdapter adapter)
            {
                _adapter = adapter;
            }
            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var results = new FilterResults();

                // With no source list, the results are returned without values or a count.
                if (_adapter._items != null)
                {
                    string searchString = constraint.ToString();
                    // An entry matches when the search text appears anywhere in its English name,
                    // native name or two-letter ISO name, ignoring case. For example, "ger"
                    // matches the English name "German". An empty search text matches every entry,
                    // because Contains of "" is true.
                    var resultList =
                        _adapter
                            ._items
                            .Where(
                                l =>
                                    l.EnglishName.Contains(searchString, System.StringComparison.InvariantCultureIgnoreCase) ||
                                    l.NativeName.Contains(searchString, System.StringComparison.InvariantCultureIgnoreCase) ||
                                    l.TwoLetterIsoName.Contains(searchString, System.StringComparison.InvariantCultureIgnoreCase))
                            .ToArray();

                    // Each match is wrapped as a Java object so it can be stored in FilterResults.
                    // Count is taken from the same array, so the two agree.
                    results.Values = Java.Lang.Object.FromArray(resultList.Select(r => r.ToJavaObject()).ToArray());
                    results.Count = resultList.Length;

                    constraint.Dispose();
                }

                return results;
            }
            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                if (results == null) return;

                // The Java array is unwrapped back into LanguageInfo objects and becomes the new
                // working list. The using block disposes the array wrapper after the copy.
                using (var values = results.Values)
                    _adapter._filteredItems = values.ToArray<Java.Lang.Object>().Select(c => c.Cast<LanguageInfo>()).ToList();

                _adapter.NotifyDataSetChanged();

                // Don't do this and see GREF counts rising
                constraint.Dispose();
                results.Dispose();
            }
        }
    }
}
