// Written for the build: the enum TargetDocumentFormat, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum TargetDocumentFormat
    {
        PDFWitSentenceView
    }
}
