/*
 * Builds, once per process, a list of LanguageInfo for the UI languages in the comma-separated
 * code list. It scans every culture .NET knows and keeps those whose name exactly equals one of
 * the codes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cynelin.Mobile.Business.Helpers;

namespace com.cynelin.co.app.AndroidServices
{
    public class SupportedUILanguages
    {
        private static string _allSystemLanguages = "en,uk,es,pt";

        public static IList<LanguageInfo> Languages = new List<LanguageInfo>();
        
        static SupportedUILanguages()
        {
            string[] allSysLanguagesArr = _allSystemLanguages.Split(',');
            
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                // The match is exact, so regional cultures such as en-US are skipped and only the
                // neutral cultures are added, in the order GetCultures returns them.
                if (allSysLanguagesArr.Contains(ci.Name))
                {
                    Languages.Add(new LanguageInfo(ci.TwoLetterISOLanguageName, ci.NativeName, ci.EnglishName));
                }
            }
        }
    }
}
