// Written for the build: the enum TitleKind, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum TitleKind
    {
        None = 0,
        Student,
        Psychologist,
        Teacher,
        Cop,
        Criminalist,
        Manager,
        Investigator,
        Judge,
        Expert,
        Other,
        Self,
        Unknown,
        Book,
        Chapter,
        JournalArticle,
        MagazineArticle,
        NewspaperArticle,
        Report,
        Data,
        ConferencePaper,
        WebPage,
        Misc
    }
}
