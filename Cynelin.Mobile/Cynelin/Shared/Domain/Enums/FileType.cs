// Written for the build: the enum FileType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum FileType
    {
        Image = 0,
        Document = 1,
        Url = 2,
        Link = Url,
        // Typed text is uploaded as a .txt document.
        PlainText = Document
    }
}
