// Written for the build: the enum DocumentFormat, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum DocumentFormat
    {
        Txt,
        Pdf,
        Rtf,
        Docx,
        Doc,
        Odf,
        Odt,
        PDF,
        DOC,
        RTF,
        PPT,
        PPTX,
        // The lower-case names are the picker's extensions that ExtensionParser parses.
        txt,
        pdf,
        rtf,
        doc,
        docx,
        odt,
        ppt,
        pptx
    }
}
