/*
 * String helpers for null-tolerant equality and for capitalising a language's display name.
 */
using System;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Helpers
{
    public static class StringHelpers
    {
        public static bool AreEqual(string a, string b)
        {
            // Null and empty count as equal, so AreEqual(null, "") is true; otherwise the
            // comparison is ordinal and case-sensitive.
            if (string.IsNullOrEmpty(a))
            {
                return string.IsNullOrEmpty(b);
            }
            else {
                return String.Equals(a, b);
            }
        }

        public static string MakeNamePascalCase(DocumentLanguage language) {
            string displayName = language.DisplayName;
            // For example, "ENGLISH" becomes "English".
            return displayName.Substring(0, 1).ToUpper() + displayName.Substring(1).ToLower();
        }
    }
}
