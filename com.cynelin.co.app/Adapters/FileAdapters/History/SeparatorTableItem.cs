using System;
using System.Globalization;

namespace com.cynelin.co.app.Adapters.FileAdapters.History
{
    /// <summary>
    /// Day header row. Its UploadDate is the day itself, and the adapter matches it against the
    /// dates of file rows.
    /// </summary>
    public class SeparatorTableItem : TableItem
    {
        private readonly DateTime _date;

        public SeparatorTableItem(DateTime date) : base(TableItemType.Separator)
        {
            _date = date;
        }

        public override DateTime UploadDate => _date;

        /// <summary>
        /// The day as text, in the current culture's long date form.
        /// </summary>
        public string DateString => _date.ToString("D", CultureInfo.CurrentCulture);
    }
}
