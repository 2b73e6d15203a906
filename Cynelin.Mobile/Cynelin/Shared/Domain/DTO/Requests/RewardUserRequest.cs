/*
 * Pairs a reward type with the device type it is sent from.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class RewardUserRequest
    {
        public RewardType RewardType { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
