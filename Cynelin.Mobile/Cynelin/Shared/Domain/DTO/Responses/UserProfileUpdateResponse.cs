/*
 * Adds a profile-update result to the status and message from BaseResponse.
 */
namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class UserProfileUpdateResponse : BaseResponse
    {
        public UpdateProfileResult Result { get; set; }
    }
}
