/*
 * Common base for history list rows: Type tells the adapter which subclass and layout a row uses,
 * and UploadDate drives the grouping by day.
 */
using System;

namespace com.cynelin.co.app.Adapters.FileAdapters.History
{
    public abstract class TableItem : Java.Lang.Object
    {
        public enum TableItemType
        {
            Item,
            Separator
        }

        protected TableItem(TableItemType type)
        {
            Type = type;
        }

        public TableItemType Type { get; private set; }

        public abstract DateTime UploadDate { get; }
    }
}
