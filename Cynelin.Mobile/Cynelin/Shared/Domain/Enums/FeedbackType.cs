// Written for the build: the enum FeedbackType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum FeedbackType
    {
        Feedback = 0,
        ReportProblem,
        ComplainResults
    }
}
