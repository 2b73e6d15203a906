// Written for the build: MIME type lookups, handed on to the MimeTypes package.
using System.Linq;

namespace Cynelin.Shared.Domain
{
    public static class MimeTypeMap
    {
        public static string GetMimeTypeFromFileName(string fileName)
        {
            return Cynelin.Mobile.MimeTypes.GetMimeType(fileName);
        }

        /// <summary>
        /// Takes the extension with or without its leading dot.
        /// </summary>
        public static string GetMimeTypeFromExtension(string extension)
        {
            return GetMimeTypeFromFileName("file." + extension.TrimStart('.'));
        }

        /// <summary>
        /// Returns the first known extension, with its leading dot, or defaultExtension.
        /// </summary>
        public static string GetExtensionFromMimeType(string mimeType, string defaultExtension)
        {
            var extension = Cynelin.Mobile.MimeTypes.GetMimeTypeExtensions(mimeType).FirstOrDefault();
            return extension == null ? defaultExtension : "." + extension;
        }
    }
}
