// Written for the build: the file services its callers use; UserFileService implements it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cynelin.Mobile.Business.Interfaces.Presenters;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business.Interfaces
{
    /// <summary>
    /// File operations keyed by the file's Guid; the details screen uses GetUserFileDetails,
    /// GetFileResults, both download methods, GetFilePublicLink and DeleteFile.
    /// </summary>
    public interface IUserFileService
    {
        /// <summary>
        /// The file content arrives as one byte array; pageNumbers and creditsLimit default to null
        /// when the caller has no page selection or limit to pass.
        /// </summary>
        Task UploadNewFile(FileType fileType, string fileName, string extension, string mimeType, byte[] fileStream,
            string language, bool ignoreTextInQuotes, Action<UserFile> callback, IList<int> pageNumbers = null, int? creditsLimit = null);

        Task PreUploadNewFile(FileType fileType, string fileName, string extension, byte[] fileStream, string mimeType, IDocumentUploadPresenter presenter);

        Task<IEnumerable<UserFile>> GetUserFiles();

        /// <summary>
        /// Takes one handler each for a file that appeared, changed or was removed, the same three
        /// kinds IJobStatusChecker raises as events.
        /// </summary>
        Task CheckFileStatuses(Action<UserFile> fileAddedHandler, Action<UserFile> fileChangedHandler, Action<UserFile> fileDeletedHandler);

        Task SynchronizeFilesWithServer();

        Task<UserFile> GetUserFileDetails(Guid fileId);

        /// <summary>
        /// The details screen asks for this only when the file's status is Success, and shows no
        /// sources or passages when it gets null.
        /// </summary>
        Task<PlagiarismResultDTO> GetFileResults(Guid fileId);

        Task<bool> DeleteFile(Guid fileId);

        /// <summary>
        /// DownloadType picks the uploaded or the converted file; the details screen shows the
        /// returned string as a toast.
        /// </summary>
        Task<string> DownloadResultFile(Guid fileId, DownloadType downloadType);

        Task<UserFile> GetPreUploadedUserFile(Guid fileId);

        Task<string> GetFilePublicLink(Guid userFileId);

        Task<string> DownloadResultsPDF(Guid userFileId);

        Task<int> RecalculateCreditsForPages(Guid fileId, IList<int> pages, bool ignoreTextInQuotes);

        /// <summary>
        /// The handlers match those of CheckFileStatuses, so a caller can pass the same pair to
        /// both.
        /// </summary>
        Task UpdateFileStatus(Guid fileId, FileStatus fileStatus, Action<UserFile> onFileAdded, Action<UserFile> onFileChanged);

        Task HandleFileDeletion(Guid fileId, Action<UserFile> onFileDeleted);
    }
}
