/*
 * Immutable download description: the name, MIME type and public URL are set once in the
 * constructor and exposed through getter-only properties.
 */
namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class FileDownloadResponse
    {
        public FileDownloadResponse(string fileName, string mimeType, string publicUrl)
        {
            FileName = fileName;
            MimeType = mimeType;
            PublicUrl = publicUrl;
        }

        public string FileName { get; }

        public string MimeType { get; }

        public string PublicUrl { get; }
    }
}
