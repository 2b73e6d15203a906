/*
 * Turns a plagiarism result into one row per source URL, in the order of result.UrlInfos. Each row
 * joins, with " ... ", the original text of every non-unique item linked to that URL. A URL with
 * no such item gets no row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Services.ResultPreparation
{
    public class ResultsTableInterpreneur
    {
        public static List<ResultTableItem> GetResultTableItems(PlagiarismResultDTO result)
        {
            var resultTable = new List<ResultTableItem>();
            foreach (var resultUrlInfo in result.UrlInfos)
            {
                // Unique items are skipped, since they have no source.
                foreach (var item in result.Items.Where(i => !i.IsUnique && i.UrlInfos.Any(ur => ur.Url == resultUrlInfo.Url)))
                {
                    // The first matching item creates the row and takes the URL's percentage.
                    // Later ones append to it, so Single always finds exactly one row.
                    if (!resultTable.Any(ti => ti.Url == resultUrlInfo.Url))
                    {
                        resultTable.Add(new ResultTableItem
                        {
                            Percents = resultUrlInfo.Percentage,
                            Url = resultUrlInfo.Url,
                            Query = new StringBuilder(item.OriginalText)
                        });
                    }
                    else
                    {
                        // If a URL appears twice in UrlInfos, its items are appended again on the
                        // second pass.
                        resultTable.Single(ti => ti.Url == resultUrlInfo.Url).Query.Append(" ... " + item.OriginalText);
                    }
                }
            }

            return resultTable;
        }
    }

    public class ResultTableItem
    {
        public int? Percents { get; set; }
        public string Url { get; set; }
        public StringBuilder Query { get; set; }
    }
}
