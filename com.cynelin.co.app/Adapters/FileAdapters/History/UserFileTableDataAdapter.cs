/*
 * Backs the upload history list. The constructor sorts files newest first and puts a separator row
 * before each new day in _allItems; _filteredItems is what the ListView actually shows.
 * UpdateItem, AddItem and DeleteItemById edit _allItems under the filter's static lock. After each
 * such change, and after each ShowAll change, a fresh UserFileFilter runs. It copies the rows on a
 * background thread, then on the UI thread replaces _filteredItems and raises DataChanged. Retry
 * taps on failed uploads surface through RetryClicked.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using AView = Android.Views.View;
using ListView = Android.Widget.ListView;
using IFilterable = Android.Widget.IFilterable;
using Filter = Android.Widget.Filter;

using Android.App;
using Cynelin.Mobile.Business;

namespace com.cynelin.co.app.Adapters.FileAdapters.History
{
    public class UserFileTableDataAdapter : BaseAdapter<TableItem>, IFilterable
    {
        /// <summary>
        /// Full list of separators and files in display order; writes to it go under
        /// UserFileFilter.filterLockObject.
        /// </summary>
        private List<TableItem> _allItems;
        /// <summary>
        /// What Count, the indexer and GetView read; only ever replaced as a whole, by the
        /// constructor and PublishResults, never edited in place.
        /// </summary>
        private List<TableItem> _filteredItems;
        private bool _showAll = true;
        private Activity context;

        /// <summary>
        /// Raised after each NotifyDataSetChanged with whether any row is shown; separators count,
        /// so the flag can be true with no file row visible.
        /// </summary>
        public event Action<bool> DataChanged;
        /// <summary>
        /// Carries the id of the file whose retry button was tapped.
        /// </summary>
        public event Action<Guid> RetryClicked;

        public UserFileTableDataAdapter(Activity context, List<HistoryTableItem> items)
        {
            // --> we order by descending because UI ask for the most recent elements first
            items = items.OrderByDescending(f => f.UploadDate).ToList();

            // Group all files by date (in descending order)
            /*
                separator 1
                file 1-a
                file 1-b
                file 1-c
                separator 2
                file 2-a
                etc.
             */
            _allItems = new List<TableItem>();
            // MaxValue makes the first file always start a day. Two files from one day and one
            // from the day before give: separator, file, file, separator, file.
            DateTime dateTime = DateTime.MaxValue;
            foreach (var item in items)
            {
                // We want the "separator" and the file in there same list
                if (item.UploadDate.Date < dateTime.Date)
                    _allItems.Add(new SeparatorTableItem(item.UploadDate.Date));

                _allItems.Add(item);
                // Only the date part is kept, so later files on the same day compare equal and add
                // no separator.
                dateTime = item.UploadDate.Date;
            }

            this.context = context;
            // Starts unfiltered, so every row shows until the first filter pass publishes.
            _filteredItems = _allItems.ToList();
        }

        public bool ShowAll
        {
            get
            {
                return _showAll;
            }
            set
            {
                _showAll = value;
                // Re-runs the filter with an empty constraint; the constraint is never read, and
                // which rows pass depends on ShowAll alone.
                Filter.InvokeFilter(string.Empty);
            }
        }

        public override int ViewTypeCount => 2;

        /// <summary>
        /// The position is returned as the id, so ids shift whenever filtering moves rows.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Every branch inflates a fresh row, so convertView is never reused. The row kind, then
        /// the file status, picks one of five layouts: finished, error, retry, in progress or day
        /// separator.
        /// </summary>
        public override AView GetView(int position, AView convertView, ViewGroup parent)
        {
            if (_filteredItems[position].Type == TableItem.TableItemType.Item)
            {
                HistoryTableItem _item = (HistoryTableItem)_filteredItems[position];

                AView row = convertView;
                // NoReport and Complete share one layout; only the plagiarism parts differ.
                if (_item.Status == FileStatus.NoReport || _item.Status == FileStatus.Complete)
                {
                    row = context.LayoutInflater.Inflate(Resource.Layout.layout_uploaded_and_analyzed_item_v3, null);
                    var docNameView = row.FindViewById<TextView>(Resource.Id.UploadedAndAnalyzedFile_Name);
                    docNameView.Text = _item.Name;
                    docNameView.SetTypeface(null, _item.IsUnread ? TypefaceStyle.Bold : TypefaceStyle.Normal);

                    row.FindViewById<TextView>(Resource.Id.UploadedAndAnalyzedFile_OriginalityDate).Text = _item.UploadDate.ToString(CultureInfo.CurrentCulture);
                    var plagiarismLevelTextView = row.FindViewById<TextView>(Resource.Id.UploadedAndAnalyzedFile_OriginalityPercentage);
                    var plagiarismLevelImageView = row.FindViewById<TextView>(Resource.Id.UploadedAndAnalyzedFile_OriginalityPercentageImg);

                    // A percentage goes into the view named with Img, which is then shown; null or
                    // empty (NoReport, or Complete without a level) shows the other text view
                    // instead.
                    if (!string.IsNullOrEmpty(_item.PlagiarismLevel))
                    {
                        plagiarismLevelImageView.Text = _item.PlagiarismLevel;
                        plagiarismLevelImageView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        plagiarismLevelTextView.Visibility = ViewStates.Visible;
                    }
                    // The color is set even when the percentage view stays hidden; it is black
                    // unless the file is Complete.
                    plagiarismLevelImageView.SetTextColor(_item.PlagiarismColor);
                    row.FindViewById<ImageView>(Resource.Id.UploadedAndAnalyzedFile_FileIcon).SetImageResource(GetIconIdFromFileType(_item));
                }
                else if (_item.Status == FileStatus.Error)
                {
                    row = context.LayoutInflater.Inflate(Resource.Layout.layout_uploaded_error_item, null);
                    row.FindViewById<TextView>(Resource.Id.ErrorFile_Name).Text = _item.Name;
                    row.FindViewById<ImageView>(Resource.Id.ErrorFile_FileIcon).SetImageResource(GetIconIdFromFileType(_item));
                }
                else if (_item.Status == FileStatus.UploadFailed)
                {
                    row = context.LayoutInflater.Inflate(Resource.Layout.layout_uploaded_retry_request_item, null);
                    row.FindViewById<TextView>(Resource.Id.RetryFile_Name).Text = _item.Name;
                    row.FindViewById<ImageView>(Resource.Id.RetryFile_FileIcon).SetImageResource(GetIconIdFromFileType(_item));
                    // The handler is attached to this freshly inflated row and captures this
                    // item's id.
                    row.FindViewById<ImageButton>(Resource.Id.RetryFile_RetryButton).Click += (sender, args) =>
                    {
                        OnRetryClick(_item.Id);
                    };
                }
                else
                {
                    // Every other status lands here, for example Uploading, Pending, Sending,
                    // Processing or Available; it needs an entry in StatusToStringMapping, or the
                    // lookup below throws KeyNotFoundException.
                    row = context.LayoutInflater.Inflate(Resource.Layout.layout_uploaded_loader_item, null);
                    row.FindViewById<TextView>(Resource.Id.LoadFile_Name).Text = _item.Name;
                    row.FindViewById<TextView>(Resource.Id.LoadFile_Message).Text = row.Context.GetString(StatusToStringMapping.Mappings[_item.Status]);
                    row.FindViewById<ImageView>(Resource.Id.LoadFile_FileIcon).SetImageResource(GetIconIdFromFileType(_item));
                }

                return row;
            }
            else
            {
                SeparatorTableItem item = (SeparatorTableItem)_filteredItems[position];
                AView row = context.LayoutInflater.Inflate(Resource.Layout.layout_uploaded_header_item, null);
                row.FindViewById<TextView>(Resource.Id.DateSeparatorText).Text = item.DateString;
                return row;
            }
        }

        public override int Count => _filteredItems.Count;

        /// <summary>
        /// Separators count too, unlike in HasRealFiles.
        /// </summary>
        public bool HasFiles => _filteredItems.Count > 0;

        /// <summary>
        /// Skips separators and dummy files; the cast relies on Item rows being created only as
        /// HistoryTableItem in this adapter.
        /// </summary>
        public bool HasRealFiles => _filteredItems.Any(f => f.Type == TableItem.TableItemType.Item && !((HistoryTableItem)f).IsDummyFile);

        public override TableItem this[int position] => _filteredItems[position];

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
            // Passes whether the shown list has any row, separators included.
            DataChanged?.Invoke(_filteredItems.Any());
        }

        /// <summary>
        /// Replaces every row with the same id at its current position. A new upload date therefore
        /// does not move the row to another day. Like the other writers, it changes _allItems under
        /// the filter's lock, so a filter pass never copies a list that is being changed.
        /// </summary>
        public void UpdateItem(UserFile obj)
        {
            lock (UserFileFilter.filterLockObject)
            {
                // ToList snapshots the matches first, since assigning into _allItems while
                // enumerating it would throw. If no row has the id, nothing changes, but the
                // filter still runs.
                foreach (var itemToUpdate in _allItems.OfType<HistoryTableItem>().ToList().Where(it => it.Id == obj.Id))
                {
                    var index = _allItems.IndexOf(itemToUpdate);
                    _allItems[index] = new HistoryTableItem(obj);
                }
            }

            Filter.InvokeFilter(string.Empty);
        }

        public void AddItem(UserFile obj)
        {
            // Does nothing if a row with this id already exists; this check runs before the lock
            // is taken.
            if (!_allItems.OfType<HistoryTableItem>().Any(it => it.Id == obj.Id))
            {
                var newItem = new HistoryTableItem(obj);
                lock (UserFileFilter.filterLockObject)
                {
                    // A separator for the file's day is added at the top only when missing, and
                    // the file then goes to index 1, under the top separator, so the file's day is
                    // expected to be the newest in the list. Example: the top is yesterday's
                    // separator and the file is from today, so today's separator goes in at 0 and
                    // the file at 1.
                    if (!_allItems.Any(i => i.Type == TableItem.TableItemType.Separator && i.UploadDate.Date == newItem.UploadDate.Date))
                        _allItems.Insert(0, new SeparatorTableItem(newItem.UploadDate.Date));

                    _allItems.Insert(1, newItem);
                }

                Filter.InvokeFilter(string.Empty);
            }
        }

        public void DeleteItemById(Guid fileId)
        {
            // SingleOrDefault throws if two rows share the id; no match leaves the list and the
            // filter untouched.
            var itemToRemove = _allItems.OfType<HistoryTableItem>().SingleOrDefault(it => it.Id == fileId);

            if (itemToRemove != null)
            {
                lock (UserFileFilter.filterLockObject)
                {
                    var index = _allItems.IndexOf(itemToRemove);
                    _allItems.RemoveAt(index);

                    //Check if there are items with the same date
                    if (!_allItems.Any(i => i.Type == TableItem.TableItemType.Item && i.UploadDate.Date == itemToRemove.UploadDate.Date))
                    {
                        //Remove the header of the item
                        var headerItem = _allItems.Single(i => i.Type == TableItem.TableItemType.Separator && i.UploadDate.Date == itemToRemove.UploadDate.Date);
                        _allItems.Remove(headerItem);
                    }
                }

                Filter.InvokeFilter(string.Empty);
            }
        }

        public Filter Filter
        {
            get
            {
                // A new filter on each access; InvokeFilter queues the work, so _filteredItems
                // changes later, not by the time the call returns.
                return new UserFileFilter(this);
            }
        }

        /// <summary>
        /// Matches the icon by an extension suffix against the enum names, ignoring case. Any
        /// other document extension gets the txt icon.
        /// </summary>
        private int GetIconIdFromFileType(HistoryTableItem item)
        {
            // Type here is the file type, since item is held as HistoryTableItem.
            switch (item.Type)
            {
                case FileType.Document:
                    
                    // Suffix match: "pdf" and ".PDF" both give the pdf icon, while "docx" ends
                    // with neither DOC nor RTF and gets the txt icon.
                    if (item.Extension.EndsWith(DocumentFormat.PDF.ToString(), StringComparison.OrdinalIgnoreCase))
                        return Resource.Drawable.historical_file_icon_pdf;
                    else if (item.Extension.EndsWith(Cynelin.Shared.Domain.DocumentFormat.DOC.ToString(), StringComparison.OrdinalIgnoreCase) || item.Extension.EndsWith(Cynelin.Shared.Domain.DocumentFormat.RTF.ToString(), StringComparison.OrdinalIgnoreCase))
                        return Resource.Drawable.historical_file_icon_doc;
                    else if (item.Extension.EndsWith(Cynelin.Shared.Domain.DocumentFormat.PPT.ToString(), StringComparison.OrdinalIgnoreCase) || item.Extension.EndsWith(Cynelin.Shared.Domain.DocumentFormat.PPTX.ToString(), StringComparison.OrdinalIgnoreCase))
                        return Resource.Drawable.historical_file_icon_ppt;
                    else
                        return Resource.Drawable.historical_file_icon_txt;

                case FileType.Link:
                    return Resource.Drawable.historical_file_icon_url;

                default:
                    return Resource.Drawable.historical_file_icon_unsupported;
            }
        }

        private void OnRetryClick(Guid fileId)
        {
            RetryClicked?.Invoke(fileId);
        }

        private class UserFileFilter : Filter
        {

            /// <summary>
            /// Static, so one lock is shared by every adapter and filter instance.
            /// </summary>
            internal static readonly object filterLockObject = new object();

            readonly UserFileTableDataAdapter _adapter;

            public UserFileFilter(UserFileTableDataAdapter adapter)
            {
                _adapter = adapter;
            }




            /// <summary>
            /// Runs on a background thread, and the lock, which the adapter's writers also take,
            /// covers reading _allItems. With ShowAll
            /// off, all separators are kept but only Complete files pass.
            /// </summary>
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                // The constraint is ignored; every caller in this adapter passes string.Empty.
                var results = new FilterResults();
                // Rows are wrapped in JavaObject because FilterResults holds only Java objects;
                // PublishResults unwraps them with Cast.
                var filtered = new List<TableItem>();

                //Loading items from the current adapter
                lock (filterLockObject)
                {
                    // The lock makes the copy wait for any edit of _allItems in progress; after
                    // the lock is released only the copy is used.
                    var list = _adapter._allItems;
                    if (list != null && list.Any())
                    {
                        // ShowAll is read here, on the background thread.
                        if (_adapter.ShowAll)
                        {
                            filtered.AddRange(list);
                        }
                        else
                        {
                            filtered.AddRange(list.Where(item =>
                            {
                                if (item.Type == TableItem.TableItemType.Separator)
                                {
                                    return true;
                                }
                                else
                                {
                                    var it = item as HistoryTableItem;
                                    if (it == null)
                                    {
                                        return false;
                                    }

                                    return it.Status == FileStatus.Complete;
                                }
                            }));
                        }
                    }
                }


                // Convert the filtered list to a Java.Lang.Object array.
                results.Values = FromArray(filtered.Select(r => r.ToJavaObject()).ToArray());

                // Return the filtered count.
                results.Count = filtered.Count;

                constraint.Dispose();

                return results;
            }

            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                // A null result leaves the shown rows as they were and raises no DataChanged.
                if (results == null)
                {
                    return;
                }

                using (var values = results.Values)
                {
                    // Unwraps each JavaObject through its Value property; an entry that does not
                    // resolve to a TableItem becomes null.
                    _adapter._filteredItems = values.ToArray<Java.Lang.Object>()
                                .Select(r => JavaCastExtensions.Cast<TableItem>(r))
                                .ToList();
                }

                // Goes through the override, so DataChanged fires right after the ListView is told
                // to refresh.
                _adapter.NotifyDataSetChanged();

                // Dispose of the incoming resources.
                constraint.Dispose();
                results.Dispose();
            }
        }
    }
}
