/*
 * Provides one shared lookup from the name of each TitleKind value to the string resource used as
 * its display label. Keys come from ToString on the enum values, so callers look up by the name
 * text, for example "JournalArticle". Unknown maps to the "not selected" label.
 */
using System.Collections.Generic;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Adapters
{
    public class TitleKindToResourceMapping
    {
        /// <summary>
        /// Built once as a static field. The getter hands out this same instance, so any change a
        /// caller makes to it is seen by every other user.
        /// </summary>
        private static readonly Dictionary<string, int> _titleKindsMapping = new Dictionary<string, int>
        {
            {TitleKind.Unknown.ToString(), Resource.String.notSelected},
            {TitleKind.Book.ToString(), Resource.String.book},
            {TitleKind.Chapter.ToString(), Resource.String.chapter},
            {TitleKind.JournalArticle.ToString(), Resource.String.journalArticle},
            {TitleKind.MagazineArticle.ToString(), Resource.String.magazineArticle},
            {TitleKind.NewspaperArticle.ToString(), Resource.String.newspaperArticle},
            {TitleKind.Report.ToString(), Resource.String.report},
            {TitleKind.Data.ToString(), Resource.String.data},
            {TitleKind.ConferencePaper.ToString(), Resource.String.conferencePaper},
            {TitleKind.WebPage.ToString(), Resource.String.webPage},
            {TitleKind.Misc.ToString(), Resource.String.other},
        };

        public static Dictionary<string, int> TitleKindsMapping
        {
            get
            {
                return _titleKindsMapping;
            }
        }
    }
}
