/*
 * Names of headers that carry file and job options alongside a request.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public class HeaderContsants
    {
        /// <summary>
        /// Each value is built with nameof, so the text equals the constant's own name: FileType is
        /// "FileType". Renaming a constant changes the string that is sent.
        /// </summary>
        public const string FileType = nameof(FileType);
        public const string FileName = nameof(FileName);
        public const string MimeType = nameof(MimeType);
        public const string FileExtension = nameof(FileExtension);
        public const string ScanImage = nameof(ScanImage);
        public const string PlagCheck = nameof(PlagCheck);
        public const string ReportToEmail = nameof(ReportToEmail);
        public const string DocumentFormats = nameof(DocumentFormats);
        public const string DocumentLanguage = nameof(DocumentLanguage);
        public const string Token = nameof(Token);
        public const string Compressed = nameof(Compressed);
    }
}
