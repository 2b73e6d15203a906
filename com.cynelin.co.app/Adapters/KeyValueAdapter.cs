/*
 * Binds a string-keyed dictionary to an Android list. Each row position maps to the dictionary
 * entry at that position in its enumeration order, and the row shows that entry's value. The
 * indexer and GetPosition work on keys instead. An entry whose key is null or empty is drawn as a
 * dimmed "select language" prompt in place of its value.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;

namespace com.cynelin.co.app.Adapters
{
    public class KeyValueAdapter : BaseAdapter<string>
    {
        Dictionary<string, string> _items;
        Activity context;

        public KeyValueAdapter(Dictionary<string, string> items, Activity context) : base()
        {
            _items = items;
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
                view = context.LayoutInflater.Inflate(Resource.Layout.ListItem_Simple, null);
            }

            var textView = view.FindViewById<TextView>(Android.Resource.Id.Text1);

            // The test reads the key through the indexer, not the value, so an entry with an empty
            // key but a non-empty value still shows the prompt. Alpha is set in both branches so a
            // recycled row never keeps the dimming from its earlier position.
            if (string.IsNullOrEmpty(this[position]))
            {
                textView.Alpha = 0.3f;
                textView.Text = context.GetString(Resource.String.selectLanguage);
            }
            else
            {
                textView.Alpha = 1f;
                // ElementAt walks the dictionary from its start on every call, so the cost grows
                // with the position.
                textView.Text = _items.ElementAt(position).Value;
            }

            return view;
        }

        public override int Count
        {
            get
            {
                return _items.Count;
            }
        }

        public override string this[int position]
        {
            get
            {
                return _items.ElementAt(position).Key;
            }
        }

        /// <summary>
        /// Compares keys ignoring case under the invariant culture, so "EN-us" finds the key
        /// "en-US". Returns -1 when no key matches, which includes an empty dictionary.
        /// </summary>
        public int GetPosition(string userCulture)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items.ElementAt(i).Key.Equals(userCulture, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
