/*
 * Lists file-upload outcomes with fixed numbers; a default-initialized value reads as Success.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public enum FileUploadResponseStatus
    {
        Success=0,
        SizeLimitError=1,
        OtherError=10,
        ValidationError=20,
        Unauthorized=30
    }
}
