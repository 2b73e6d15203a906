/*
 * Reports a survey save as its type, a reward status and a boolean result.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class SaveSurveysAnswerResponse
    {
        public SurveyType SurveyType { get; set; }
        public RewardResponseStatus RewardStatus { get; set; }
        public bool Result { get; set; }
    }
}
