/*
 * Defines analytics keys: one for the user's title kind and three for survey questions.
 */
namespace Cynelin.Mobile.Business.PlatformSpecific
{
    public class AnalyticConstants
    {
        public const string TitleKind = "TITLE_KIND";
        public const string SurveyHowSatisfied = "SURVEY_HOWSATISFIED";
        public const string SurveyHowLikelyYouPurchase = "SURVEY_HOWLIKELYYOUPURCHASE";
        public const string SurveyWhatWouldYouAdd = "SURVEY_WHATWOULDYOUADD";
    }
}
