/*
 * Maps a file's type and extension to a drawable resource id for its icon.
 */
using System;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Helpers
{
    public class IconHelper
    {
        public static int GetIconForFile(FileType itemType, string extension)
        {
            switch (itemType)
            {
                // The checks run in this order and compare only the end of the string, so
                // "memo.docx" ends with none of Doc, Pdf, Rtf, Odf or Odt and gets fileDefault.
                // The extension must not be null for documents.
                case FileType.Document:
                {
                    // EndsWith compares against the enum name ignoring case, so "report.pdf" and
                    // "REPORT.PDF" match alike.
                    if (extension.EndsWith(DocumentFormat.Doc.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return Resource.Drawable.fileWord;
                    }
                    if (extension.EndsWith(DocumentFormat.Pdf.ToString(), StringComparison.OrdinalIgnoreCase) || extension.EndsWith(DocumentFormat.Rtf.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return Resource.Drawable.filePDF;
                    }
                    if (extension.EndsWith(DocumentFormat.Odf.ToString(), StringComparison.OrdinalIgnoreCase) || extension.EndsWith(DocumentFormat.Odt.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return Resource.Drawable.fileOpenDoc;
                    }

                    return Resource.Drawable.fileDefault;
                }
                case FileType.Image:
                    // Images get one icon whatever their extension is.
                    return Resource.Drawable.fileImage;
            }
            // Every type other than Document and Image ends here, and the extension is never read.
            return Resource.Drawable.fileText;
        }
    }
}
