// Written for the build: the plagiarism report of a checked file, with the members its callers read.
using System.Collections.Generic;

namespace Cynelin.Shared.Domain
{
    public class PlagiarismResultDTO
    {
        /// <summary>
        /// The checked text cut into passages, in text order.
        /// </summary>
        public IList<PlagiarismResultItemDTO> Items { get; set; }

        /// <summary>
        /// Every source found, with the share of the text it covers.
        /// </summary>
        public IList<PlagiarismResultUrlInfoDTO> UrlInfos { get; set; }
    }

    public class PlagiarismResultItemDTO
    {
        public string OriginalText { get; set; }
        public int OriginalTextOffSet { get; set; }
        public int OriginalTextLength { get; set; }
        public bool IsUnique { get; set; }
        public IList<PlagiarismResultUrlInfoDTO> UrlInfos { get; set; }
    }

    public class PlagiarismResultUrlInfoDTO
    {
        public string Url { get; set; }
        public int? Percentage { get; set; }
    }
}
