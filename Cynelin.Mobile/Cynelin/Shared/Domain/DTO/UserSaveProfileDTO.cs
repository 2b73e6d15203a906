namespace Cynelin.Shared.Domain.DTO
{
    public class UserSaveProfileDTO
    {
        public UserSaveProfileDTO()
        { }

        /// <summary>
        /// Copies each argument into its property, so the bool argument always becomes a non-null
        /// ShowEducationInfoInReport.
        /// </summary>
        public UserSaveProfileDTO(string name, string title, string email, string password, TitleKind titleKind, string usn, string institutionName, bool showEducationInfoInReport)
        {
            Name = name;
            Title = title;
            Email = email;
            Password = password;
            TitleKind = titleKind;
            USN = usn;
            InstitutionName = institutionName;
            ShowEducationInfoInReport = showEducationInfoInReport;
        }

        public string Name { get; set; }

        public string Title { get; set; }

        public TitleKind TitleKind { get; set; }

        public string Email { get; set; }

        public string USN { get; set; }

        public string InstitutionName { get; set; }

        /// <summary>
        /// Nullable, so a profile built with the parameterless constructor leaves this unset rather
        /// than false.
        /// </summary>
        public bool? ShowEducationInfoInReport { get; set; }

        public string Password { get; set; }
    }
}
