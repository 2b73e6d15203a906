/*
 * Full user profile sent to clients. It extends UserSaveProfileDTO with culture, an
 * email-confirmation string and a photo URL.
 */
namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// User profile DTO
    /// </summary>
    public class UserProfileDTO : UserSaveProfileDTO
    {
        public UserProfileDTO()
        {
        }

        /// <summary>
        /// The shared fields go to the base constructor first. Culture and EmailConfirmed are
        /// getter-only, so only this constructor can set them, and the parameterless one leaves
        /// them null.
        /// </summary>
        public UserProfileDTO(string name, string title, string email, string photoUrl, string password,
            string culture, string emailConfirmed, TitleKind titleKind, string usn, string institutionName,
            bool showEducationInfoInReport) : 
            base(name, title, email, password, titleKind, usn, institutionName, showEducationInfoInReport)
        {
            PhotoUrl = photoUrl;
            Culture = culture;
            EmailConfirmed = emailConfirmed;
        }

        /// <summary>
        /// User culture
        /// </summary>
        public string Culture { get; }

        /// <summary>
        /// Email confirmation info
        /// </summary>
        public string EmailConfirmed { get; }

        /// <summary>
        /// User photo url
        /// </summary>
        public string PhotoUrl { get; set; }
    }
}
