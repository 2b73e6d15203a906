/*
 * Holds a survey type, its answer items and the device type; Answers starts null.
 */
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class SaveSurveysAnswerRequest
    {
        public SurveyType SurveyType { get; set; }

        public IList<SurveyAnswerItem> Answers { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
