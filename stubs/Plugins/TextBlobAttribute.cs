// Stand-in for SQLiteNetExtensions' TextBlobAttribute (no registry serves a build for net10.0). As in the
// real package, SQLite-net itself ignores the property.
using System;

namespace SQLiteNetExtensions.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TextBlobAttribute : SQLite.IgnoreAttribute
    {
        public TextBlobAttribute(string textProperty)
        {
            TextProperty = textProperty;
        }

        public string TextProperty { get; }
    }
}
