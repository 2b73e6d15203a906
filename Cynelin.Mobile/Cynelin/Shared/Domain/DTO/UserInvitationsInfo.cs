/*
 * Number of accepted invitations together with a reward size.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public class UserInvitationsInfo
    {
        public int InvitationsAccepted { get; set; }

        public int RewardSize { get; set; }
    }
}
