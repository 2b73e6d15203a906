namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Type and status of a granted reward.
    /// </summary>
    public class RewardUserResponse
    {
        /// <summary>
        /// Reward type. Credits10 or Credits100
        /// </summary>
        public RewardType RewardType { get; set; }

        /// <summary>
        /// Reward status, InternalError or CreditsRequired 
        /// </summary>
        public RewardResponseStatus Status { get; set; }
    }
}
