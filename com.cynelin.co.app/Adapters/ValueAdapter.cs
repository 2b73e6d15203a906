/*
 * Binds a list of strings to an Android list view, one row per string, using the simple
 * single-line row layout. A null or empty string is drawn as a dimmed "select language" prompt,
 * and any other string is shown at full opacity. Row ids are just the positions.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace com.cynelin.co.app.Adapters
{
    public class ValueAdapter : BaseAdapter<string>
    {
        IList<string> items;
        Activity context;

        public ValueAdapter(IList<string> items, Activity context) : base()
        {
            this.items = items;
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

            // Both alpha and text are set in each branch so a recycled row never keeps the look or
            // text of its previous position.
            if (string.IsNullOrEmpty(this[position]))
            {
                textView.Alpha = 0.3f;
                textView.Text = context.GetString(Resource.String.selectLanguage);
            }
            else
            {
                textView.Alpha = 1f;
                textView.Text = items[position];
            }

            return view;
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override string this[int position]
        {
            get
            {
                return items[position];
            }
        }
    }
}
