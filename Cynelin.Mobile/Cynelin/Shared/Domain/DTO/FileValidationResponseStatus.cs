/*
 * Lists file-validation outcomes; shared names carry the same numbers as the upload enum.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public enum FileValidationResponseStatus
    {
        Success=0,
        SizeLimitError=1,
        OtherError=10
    }
}
