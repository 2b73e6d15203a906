using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// User's file DTO
    /// </summary>
    public class UserFileDTO : UserFileDTOLite
    {
        /// <summary>
        /// Full text can be large. The lite base type omits it for list views.
        /// </summary>
        [Description("Full content of the file")]
        public string FileTextContent { get; set; }

        [Description("JSON which contains detailed report about plagiarism found in document. Available if status is Done")]
        [Obsolete]
        public string PlagiarismResults { get; set; }

        /// <summary>
        /// Holds the results as an object and is kept next to the obsolete JSON string for older
        /// clients.
        /// </summary>
        [Description("Object which contains detailed report about plagiarism found in document. Available if status is Done")]
        public PlagiarismResultDTO PlagiarismResultsObject { get; set; }

        /// <summary>
        /// Total amount of words in document
        /// </summary>
        public int WordsCount { get; set; }

        /// <summary>
        /// Total amount of chars in document
        /// </summary>
        public int CharsCount { get; set; }

        /// <summary>
        /// Total amount of pages in document
        /// </summary>
        public int? PagesCount { get; set; }

        /// <summary>
        /// File size in bytes
        /// </summary>
        public int FileSize { get; set; }

        /// <summary>
        /// Amount of credits used durring last check
        /// </summary>
        public int CreditsUsed { get; set; }

        /// <summary>
        /// If file type is URL, Url of the source document
        /// </summary>
        [Description("If file type is URL, Url of the source document")]
        public string Url { get; set; }

        /// <summary>
        /// Pages chosen for checking. The shown code does not say what null or empty means.
        /// </summary>
        public IEnumerable<int> SelectedPages { get; set; }
    }
}
