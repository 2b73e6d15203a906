/*
 * Gives the file name and MIME type for a new avatar upload.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class CreateAvatarChangeRequest
    {
        public string FileName { get; set; }

        public string MimeType { get; set; }
    }
}
