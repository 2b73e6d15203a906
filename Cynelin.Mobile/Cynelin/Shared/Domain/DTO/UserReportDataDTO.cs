/*
 * User details for a report: the name, plus USN and institution, with a flag that says whether
 * they are shown.
 */
namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// User's data required for report
    /// </summary>
    public class UserReportDataDTO
    {
        public UserReportDataDTO()
        {
        }

        public string Name { get; set; }

        public bool ShowEducationInfoInReport { get; set; }

        public string USN { get; set; }

        public string InstitutionName { get; set; }
    }
}
