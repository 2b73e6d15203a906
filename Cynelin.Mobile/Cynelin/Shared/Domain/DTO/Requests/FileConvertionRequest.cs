using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class FileConvertionRequest: FileRetrievingRequest
    {
        /// <summary>
        /// Target path for the converted output of SourceFilePath.
        /// </summary>
        public string DestinationFilePath { get; set; }

        /// <summary>
        /// List of pages to convert to DestinationFilePath
        /// If empty all pages are converted
        /// </summary>
        public IEnumerable<int> Pages { get; set; }
    }
}
