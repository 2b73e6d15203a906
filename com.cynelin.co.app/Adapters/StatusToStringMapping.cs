/*
 * Maps each file status to the string resource that the history adapter shows as a row's status
 * message. The dictionary is filled once in the static constructor, and Mappings hands out that
 * same mutable instance.
 */
using Cynelin.Shared.Domain;
using System.Collections.Generic;

namespace com.cynelin.co.app.Adapters
{
    public static class StatusToStringMapping
    {
        private static Dictionary<FileStatus, int> _mappings;

        static StatusToStringMapping()
        {
            _mappings = new Dictionary<FileStatus, int>();
            _mappings.Add(FileStatus.Uploading, Resource.String.file_upload_status_uploading);
            _mappings.Add(FileStatus.Uploaded, Resource.String.file_upload_status_uploaded);
            _mappings.Add(FileStatus.Pending, Resource.String.file_upload_status_pending);
            _mappings.Add(FileStatus.Sending, Resource.String.file_upload_status_sending);
            _mappings.Add(FileStatus.Processing, Resource.String.file_upload_status_processing);
            _mappings.Add(FileStatus.Available, Resource.String.file_upload_status_Available);
            _mappings.Add(FileStatus.Complete, Resource.String.file_upload_status_Complete);
            // NoReport reuses Complete's text. UploadFailed has no entry, so indexing Mappings
            // with it throws KeyNotFoundException.
            _mappings.Add(FileStatus.NoReport, Resource.String.file_upload_status_Complete);
            _mappings.Add(FileStatus.Error, Resource.String.file_upload_status_Error);
        }

        public static Dictionary<FileStatus, int> Mappings => _mappings;
    }
}
