/*
 * Converts between a user's page selection text and page numbers. GetPageNumbers lazily expands a
 * comma-separated list of single pages and ascending ranges. GetPagesString turns numbers back
 * into such text, collapsing runs of three or more consecutive pages into ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cynelin.Mobile.Business.Helpers
{
    public static class PageParser
    {
        /// <summary>
        /// Yields nothing when selectAllPages is true. Otherwise pagesString must not be null, and
        /// nothing runs until the result is enumerated.
        /// </summary>
        public static IEnumerable<int> GetPageNumbers(bool selectAllPages, string pagesString)
        {
            if (!selectAllPages)
            {
                foreach (var page in pagesString.Split(','))
                {
                    int pageNumber;
                    // int.TryParse accepts surrounding spaces and a sign, so " 4" gives 4 and "-3"
                    // gives -3 rather than being read as a range.
                    if (int.TryParse(page, out pageNumber))
                    {
                        yield return pageNumber;
                        continue;
                    }

                    var range = page.Split('-');
                    int startRange;
                    int endRange;
                    // "2-5" yields 2, 3, 4 and 5. Reversed ranges such as "5-2" and unparsable
                    // tokens are skipped without error, and text after a second dash is ignored.
                    if (range.Length > 1 && int.TryParse(range[0], out startRange) && int.TryParse(range[1], out endRange) && endRange >= startRange)
                    {
                        int rangeLength = endRange - startRange + 1;
                        foreach (var rangePage in Enumerable.Range(startRange, rangeLength))
                        {
                            yield return rangePage;
                        }
                    }
                }
            }
        }

        public static string GetPagesString(IEnumerable<int> pages)
        {
            if (pages == null || !pages.Any())
            {
                return string.Empty;
            }

            var pagesArray = pages.ToList();
            var pagesStringList = new List<string>();

            IList<IList<int>> pagesTerms = new List<IList<int>>();
            int i = 0;
            // prevNumber holds the value that would continue the current run, and a larger value
            // opens a new run. Runs line up with pagesTerms only when pages arrive in ascending
            // order; [1,2,3,5] gives the runs [1,2,3] and [5].
            int prevNumber = pagesArray.Min();
            for (int c = 0; c < pagesArray.Count; c++)
            {
                if (pagesArray[c] > prevNumber)
                {
                    prevNumber = pagesArray[c];
                    i++;
                }

                if (pagesTerms.Count < i + 1)
                {
                    pagesTerms.Add(new List<int>());
                }

                pagesTerms[i].Add(pagesArray[c]);
                prevNumber++;
            }

            foreach (var pagesTerm in pagesTerms)
            {
                // Runs of three or more become "min-max" and shorter runs stay comma-separated, so
                // [1,2,3,5] gives "1-3,5" and [4,5] gives "4,5".
                if (pagesTerm.Count > 2)
                {
                    pagesStringList.Add(string.Format("{0}-{1}", pagesTerm.Min(), pagesTerm.Max()));
                }
                else
                {
                    pagesStringList.Add(string.Join(",", pagesTerm));
                }
            }

            return string.Join(",", pagesStringList);
        }
    }
}
