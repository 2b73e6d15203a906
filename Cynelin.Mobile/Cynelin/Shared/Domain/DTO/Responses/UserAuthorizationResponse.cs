using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Only Result is always meaningful. The other fields depend on Success.
    /// </summary>
    public class UserAuthorizationResponse
    {
        /// <summary>
        /// User id. Only available if Result is Success
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// User email. Only available if Result is Success
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Auth token. Only available if Result is Success
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Authentication result
        /// </summary>
        public AuthorizationResult Result { get; set; }

        /// <summary>
        /// User profile as DTO
        /// </summary>
        public UserProfileDTO UserInfo { get; set; }

        /// <summary>
        /// User photo URL, may be null. Only if Result is Success
        /// </summary>
        [Obsolete]
        public string PhotoUrl { get; set; }

        /// <summary>
        /// User login status, either Activated or InvitedNotActivated. 
        /// Only if Result is Success
        /// </summary>
        public LoginStatus? UserLoginStatus { get; set; }
    }
}
