/*
 * Builds a fixed catalogue of document languages from culture codes and maps free-form language
 * strings onto its entries. The static constructor creates a culture for each code and stores its
 * identifiers in two lists: every culture that could be created, and the subset not on the
 * exclusion list. The named properties, Parse and TryParse all search the full list, so they still
 * find an excluded language; only SupportedLanguages leaves the exclusions out. Parse and TryParse
 * run the same lookup and differ only when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Cynelin.Shared.Domain
{
    public class DocumentLanguages
    {
        /// <summary>
        /// Comma-separated culture codes with no spaces; this order becomes the order of both
        /// lists, which decides what FirstOrDefault returns when entries share a key.
        /// </summary>
        private static string _allSystemLanguages = "en,uk,ru,de,pl,fr,es,ca,pt,hi,nl,be,bg,zh-CN,zh-CHT,da,he,id,ga,it,ja,ko,la,nn,nb,sv,vi";

        /// <summary>
        /// Each code must be spelled exactly as in the full list, because the constructor compares
        /// whole codes.
        /// </summary>
        private static string _excludedLanguages = "hi,zh-CHT"; // list of languages which do not supported in app yet

        private static List<DocumentLanguage> _allLanguages = new List<DocumentLanguage>();

        private static List<DocumentLanguage> _supportedLanguages = new List<DocumentLanguage>();

        private const string ChineseSimplifiedFromiOS = "chinese (simplified)";

        private const string ChineseSimplified2FromiOS = "chinese (simplified, china)";

        private const string ChineseTraditionalFromiOS = "chinese (traditional) legacy";

        /// <summary>
        /// Runs once, before any static member is first used; the two lists are filled only here.
        /// </summary>
        static DocumentLanguages()
        {
            string[] allLanguages = _allSystemLanguages.Split(',');
            string[] excludedLanguages = _excludedLanguages.Split(',');

            var currentUICulture = Thread.CurrentThread.CurrentUICulture;
            foreach (string systemLanguage in allLanguages)
            {
                try
                {
                    // If a code cannot be turned into a culture, the exception is caught and that
                    // code is absent from both lists, so later lookups for it find nothing.
                    var cultur = new CultureInfo(systemLanguage);
                    _allLanguages.Add(new DocumentLanguage(cultur.TwoLetterISOLanguageName,
                        cultur.ThreeLetterISOLanguageName,
                        cultur.Name,
                        cultur.EnglishName,
                        cultur.NativeName,
                        cultur.DisplayName));
                    // Exact, case-sensitive comparison of whole codes: "hi" is excluded, but "HI"
                    // would not be.
                    if(!excludedLanguages.Contains(systemLanguage))
                    {
                        _supportedLanguages.Add(new DocumentLanguage(cultur.TwoLetterISOLanguageName,
                                            cultur.ThreeLetterISOLanguageName,
                                            cultur.Name,
                                            cultur.EnglishName,
                                            cultur.NativeName,
                                            cultur.DisplayName));
                    }
                }
                catch (Exception e)
                {
                    var message = e.Message;
                }
            }
        }

        /// <summary>
        /// Single throws InvalidOperationException if no entry, or more than one, has this key, for
        /// example if the culture for "en" could not be created.
        /// </summary>
        public static DocumentLanguage English
        {
            get
            {
                return _allLanguages.Single(l => l.TwoSymbolKey == "en");
            }
        }

        public static DocumentLanguage Russian
        {
            get
            {
                return _allLanguages.Single(l => l.TwoSymbolKey == "ru");
            }
        }

        public static DocumentLanguage Spanish
        {
            get
            {
                return _allLanguages.Single(l => l.TwoSymbolKey == "es");
            }
        }

        public static DocumentLanguage Portuguese
        {
            get
            {
                return _allLanguages.Single(l => l.TwoSymbolKey == "pt");
            }
        }

        public static DocumentLanguage Vietnameese
        {
            get
            {
                return _allLanguages.Single(l => l.TwoSymbolKey == "vi");
            }
        }

        /// <summary>
        /// Returns the same list instance that the lookups search, not a copy.
        /// </summary>
        public static List<DocumentLanguage> AllLanguages
        {
            get
            {
                return _allLanguages;
            }
        }

        public static List<DocumentLanguage> SupportedLanguages
        {
            get
            {
                return _supportedLanguages;
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when no entry matches; otherwise it behaves like
        /// TryParse. The argument must not be null, since ToLower is called on it.
        /// </summary>
        public static DocumentLanguage Parse(string documentLanguage)
        {
            documentLanguage = documentLanguage.ToLower(); //Some times Android may pass language in uppercase

            DocumentLanguage language = null;
            // These labels match no stored name, so they are checked before the general search;
            // both resolve to the zh-CN entry.
            if(documentLanguage == ChineseSimplifiedFromiOS || documentLanguage == ChineseSimplified2FromiOS)
            {
                language = _allLanguages.SingleOrDefault(l => l.Name == "zh-CN");
            }
            // Falls back to zh-CN when the list has no zh-CHT entry.
            if (documentLanguage == ChineseTraditionalFromiOS)
            {
                language = _allLanguages.SingleOrDefault(l => l.Name == "zh-CHT") ?? _allLanguages.SingleOrDefault(l => l.Name == "zh-CN");
            }

            if (language == null)
            {
                // Checks fields in priority order and stops at the first hit: full name, English
                // name, native name, display name, then the two-letter and three-letter codes.
                // Name comparisons use Single, which throws if two entries share the value. The
                // codes use FirstOrDefault because cultures can share one: "zh" matches both zh-CN
                // and zh-CHT and returns whichever comes first in the list.
                language = _allLanguages.SingleOrDefault(l => l.Name.ToLower() == documentLanguage) ??
                           _allLanguages.SingleOrDefault(l => l.EnglishName.ToLower() == documentLanguage) ??
                           _allLanguages.SingleOrDefault(l => l.NativeName.ToLower() == documentLanguage) ??
                           _allLanguages.SingleOrDefault(l => l.DisplayName.ToLower() == documentLanguage) ??
                           _allLanguages.FirstOrDefault(l => l.TwoSymbolKey.ToLower() == documentLanguage) ??
                           _allLanguages.FirstOrDefault(l => l.ThreeSymbolKey.ToLower() == documentLanguage);
            }

            if(language==null)
                throw new ArgumentOutOfRangeException($"Language is not supported: {documentLanguage}");

            return language;
        }

        /// <summary>
        /// Same lookup as Parse, but it returns null instead of throwing when nothing matches; a
        /// null argument still throws.
        /// </summary>
        public static DocumentLanguage TryParse(string documentLanguage)
        {
            documentLanguage = documentLanguage.ToLower(); //Some times Android may pass language in uppercase

            DocumentLanguage language = null;
            if (documentLanguage == ChineseSimplifiedFromiOS || documentLanguage == ChineseSimplified2FromiOS)
            {
                language = _allLanguages.SingleOrDefault(l => l.Name == "zh-CN");
            }
            if(documentLanguage == ChineseTraditionalFromiOS)
            {
                language = _allLanguages.SingleOrDefault(l => l.Name == "zh-CHT") ?? _allLanguages.SingleOrDefault(l => l.Name == "zh-CN");
            }

            if(language==null)
            {
                language = _allLanguages.SingleOrDefault(l => l.Name.ToLower() == documentLanguage) ??
                       _allLanguages.SingleOrDefault(l => l.EnglishName.ToLower() == documentLanguage) ??
                       _allLanguages.SingleOrDefault(l => l.NativeName.ToLower() == documentLanguage) ??
                       _allLanguages.SingleOrDefault(l => l.DisplayName.ToLower() == documentLanguage) ??
                       _allLanguages.FirstOrDefault(l => l.TwoSymbolKey.ToLower() == documentLanguage) ??
                       _allLanguages.FirstOrDefault(l => l.ThreeSymbolKey.ToLower() == documentLanguage);
            }

            return language;
        }

    }
    /// <summary>
    /// Read-only set of one culture's identifiers, constructible only from within this assembly.
    /// </summary>
    public class DocumentLanguage
    {
        internal DocumentLanguage(string twoSymbolKey, string threeSymbolKey, string name, string englishName, string nativeName, string displayName)
        {
            TwoSymbolKey = twoSymbolKey;
            ThreeSymbolKey = threeSymbolKey;
            Name = name;
            EnglishName = englishName;
            NativeName = nativeName;
            DisplayName = displayName;
        }

        public string Name { private set; get; }

        public string TwoSymbolKey { private set; get; }

        public string ThreeSymbolKey { private set; get; }

        public string EnglishName { private set; get; }

        public string NativeName { private set; get; }

        public string DisplayName { private set; get; }

        /// <summary>
        /// String conversion yields the display name as it was read when the catalogue was built.
        /// </summary>
        public override string ToString() => DisplayName;
    }
}
