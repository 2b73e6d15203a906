using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    /// <summary>
    /// Used in two steps. The first step sends FileName, the second sends UserFileId or
    /// UserFileIds.
    /// </summary>
    public class FileProcessingRequest
    {
        /// <summary>
        /// File name with extension (Only for 1st step). Should be Null for second step	
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Id of the uploaded file (Only for 2nd step). Should be Null for first step	
        /// </summary>
        
        public Guid? UserFileId { get; set; }

        /// <summary>
        /// List of uploaded file Ids (Only for 2nd step). Should be Null for first step	
        /// In advance Action=CheckFileForPlagiarism will be processed
        /// </summary>
        public IList<Guid> UserFileIds { get; set; }

        /// <summary>
        /// Action to perform after file upload
        /// </summary>
        [Description("CheckFileForPlagiarism = 1, CheckUrlForPlagiarism = 3,")]
        public TaskAction Action { get; set; }

        /// <summary>
        /// Language of the document text.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Pages to check. The shown code does not say what null means.
        /// </summary>
        public IList<int> PageNumbers { get; set; }

        /// <summary>
        /// If true Quotations/Citations will skipped and not checked
        /// </summary>
        public bool IgnoreTextInQuotes { get; set; }

        /// <summary>
        /// The maximum allowed number of credits to use
        /// </summary>
        public int? CreditsLimit { get; set; }

        /// <summary>
        /// Device the request came from. It is not nullable, so it defaults to the first enum
        /// value.
        /// </summary>
        public DeviceType DeviceType { get; set; }
    }
}
