using System.ComponentModel;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    /// <summary>
    /// Request for creation entry for file upload. It returns UploadUrl where B should upload the file
    /// </summary>
    public class CreateUploadFileRequest
    {
        /// <summary>
        /// File name (with extension)
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// File Mime Type according to MIME type specification
        /// </summary>
        public string MimeType { get; set; }

        /// <summary>
        /// File extension. May be null. Should not contain dot.
        /// Recommended to pass it. It might be needed for blob fetch
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Type of the document. Image=0, Document=1, URL=2
        /// </summary>
        [Description("Image=0, Document=1, URL=2")]
        public FileType FileType { get; set; }
    }
}
