/*
 * Extends UserAuthorizationRequest with a login provider and three profile strings, Title, UId and
 * PhotoUrl, as they stand.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class UserSocialNetworkAuthorizationRequest : UserAuthorizationRequest
    {
        public LoginProvider LoginProvider { get; set; }
        public string Title { get; set; }
        public string UId { get; set; }
        public string PhotoUrl { get; set; }
    }
}
