/*
 * Maps file paths and MIME types to DocumentFormat values, and formats back to MIME strings.
 * GetMimeTypeFromExtension and GetFormatFromMimeType both pass through GetFormatFromExtension, so
 * its rules on empty and unknown extensions hold for them too.
 */
using Cynelin.Shared.Domain.Exceptions;
using System.IO;

namespace Cynelin.Shared.Domain.DTO
{
    public static class ExtensionParser
    {
        public static DocumentFormat GetFormatFromExtension(string path)
        {
            var extension = Path.GetExtension(path.ToLower());

            // A path with no extension, such as a bare file name, is treated as plain text rather
            // than rejected.
            if (string.IsNullOrEmpty(extension))
                return DocumentFormat.Txt;

            // Path.GetExtension keeps the leading dot, as in ".docx", and the name handed to the
            // enum parse must not include it.
            if (extension.StartsWith("."))
                extension = extension.Replace(".", "");

            // Text that names no DocumentFormat member stops the call with an exception rather
            // than falling back to a default.
            if (!System.Enum.TryParse(extension, out DocumentFormat result))
                throw new UnsupportedFileFormatException($"Extension is not supported: {extension}");

            return result;
        }

        public static string GetMimeTypeFromExtension(string path)
        {
            return GetMimeTypeFromFormat(GetFormatFromExtension(path));
        }

        public static string GetMimeTypeFromFormat(DocumentFormat format)
        {
            switch (format)
            {
                case DocumentFormat.Txt:
                    return "text/plain";
                case DocumentFormat.Pdf:
                    return "application/pdf";
                case DocumentFormat.Rtf:
                    return "application/rtf";
                case DocumentFormat.Docx:
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                // Any format without its own case, including an undefined value, gets the Word
                // binary MIME type.
                default:
                    return "application/msword";
            }
        }

        public static DocumentFormat GetFormatFromMimeType(string sourceMimeType)
        {
            // The extension found by MimeTypeMap goes through the same parsing, so an empty result
            // becomes Txt and an unknown one throws.
            return GetFormatFromExtension(MimeTypeMap.GetExtensionFromMimeType(sourceMimeType, null));
        }
    }
}
