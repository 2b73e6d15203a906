/*
 * Wraps a list of survey types, which stays null until assigned.
 */
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class SurveysPermitRequest
    {
        public IList<SurveyType> AvailableSurveys { get; set; }
    }
}
