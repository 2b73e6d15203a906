/*
 * Holds the relative path that identifies an avatar change.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class AvatarChangeRequest
    {
        public string RelativePath { get; set; }
    }
}
