/*
 * Lists the survey types that are currently allowed.
 */
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class SurveysPermitResponse
    {
        public IEnumerable<SurveyType> AllowedSurveys { get; set; }
    }
}
