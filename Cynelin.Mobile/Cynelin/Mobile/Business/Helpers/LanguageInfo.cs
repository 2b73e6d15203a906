/*
 * Describes a language by its ISO code, native name and English name, and ToString shows it as
 * "Deutsch (German)". A string matches when it equals any of the three names regardless of case,
 * while two LanguageInfo objects are equal only by ISO code.
 */
using System;

namespace Cynelin.Mobile.Business.Helpers
{
    public class LanguageInfo
    {
        public LanguageInfo(string twoLetterIsoName, string nativeName, string englishName)
        {
            TwoLetterIsoName = twoLetterIsoName;
            NativeName = nativeName;
            EnglishName = englishName;
        }

        public string TwoLetterIsoName { get; set; }

        public string NativeName { get; set; }

        public string EnglishName { get; set; }


        public override string ToString()
        {
            return NativeName + " (" + EnglishName + ")";
        }

        /// <summary>
        /// The comparison is invariant and ignores case, so "DE", "deutsch" and "german" all match
        /// the same entry.
        /// </summary>
        public bool CompareTo(string userCulture)
        {
            return string.Equals(TwoLetterIsoName, userCulture, StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(NativeName, userCulture, StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(EnglishName, userCulture, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Another LanguageInfo is compared by ISO code with case-sensitive ordinal equality, and
        /// any argument that is neither a LanguageInfo nor a string, null included, falls back to
        /// reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var linfo = obj as LanguageInfo;
            if (linfo != null)
            {
                return linfo.TwoLetterIsoName == this.TwoLetterIsoName;
            }
            var culture = obj as string;
            if (culture != null)
            {
                return CompareTo(culture);
            }

            return base.Equals(obj);
        }
    }

}
