/*
 * Returns the URL to upload an avatar to and its relative path.
 */
namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class AvatarChangeResponse
    {
        public string UploadUrl { get; set; }

        public string RelativePath { get; set; }
    }
}
