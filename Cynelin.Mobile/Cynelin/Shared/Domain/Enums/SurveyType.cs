// Written for the build: the enum SurveyType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum SurveyType
    {
        HowSatisfiedYouWithApp,
        UserFeedback
    }
}
