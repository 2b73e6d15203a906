/*
 * Holds the result of a file upload. The constructor sets only the status, and the caller fills
 * the validation status, message, length figures and the uploaded file or files as each case
 * needs.
 */
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO
{
    public class FileUploadResponse
    {
        public FileUploadResponse(FileUploadResponseStatus status)
        {
            Status = status;
        }

        public FileUploadResponseStatus Status { get; set; }

        public FileValidationResponseStatus? ValidationStatus { get; set; }

        public UserFileUploadedDTO UserFile { get; set; }

        public string Message { get; set; }

        public int FileLength { get; set; }

        public int AllowedLength { get; set; }

        public IEnumerable<UserFileUploadedDTO> UserFiles { get; set; }
    }
}
