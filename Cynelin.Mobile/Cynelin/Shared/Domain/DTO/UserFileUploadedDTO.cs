using System;
using System.ComponentModel;

namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// Upload-time view of a file, showing the credits a check will cost before it runs.
    /// </summary>
    public class UserFileUploadedDTO : BaseDTO
    {
        /// <summary>
        /// File name (with extension)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Type of the document. Image=0, Document=1, URL=2
        /// </summary>
        [Description("Type of the document. Image=0, Document=1, URL=2")]
        public FileType Type { get; set; }

        /// <summary>
        /// File extension. May be null if type is URL
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Upload date and time in Utc
        /// </summary>
        public DateTime UploadDate { get; set; }

        /// <summary>
        /// Total amount of words in document
        /// </summary>
        public int WordsCount { get; set; }

        /// <summary>
        /// Total amount of chars in document
        /// </summary>
        public int CharsCount { get; set; }

        /// <summary>
        /// Total amount of pages in documents (will be null if file contents no page breaks)
        /// </summary>
        public int? PagesCount { get; set; }

        /// <summary>
        /// File size in bytes
        /// </summary>
        public int FileSize { get; set; }

        /// <summary>
        /// Amount of credits that will be used to check this file
        /// </summary>
        public int CreditsWillBeUsed { get; set; }

        /// <summary>
        /// If file type is URL, Url of the source document
        /// </summary>
        public string Url { get; set; }
    }
}
