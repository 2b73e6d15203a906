// Written for the build: the check jobs its callers start; JobService implements it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;

namespace Cynelin.Mobile.Business.Interfaces
{
    /// <summary>
    /// Starts server checks of uploaded files and retries them; every method takes an
    /// Action&lt;UserFile&gt; callback through which the caller is handed a file.
    /// </summary>
    public interface IJobService
    {
        Task<Guid> StartDocumentProcessingTask(Guid fileId, string fileName, string mimeType, IList<int> pageNumbers,
            string documentLanguage, bool ignoreTextInQuotes, int? creditsLimit, Action<UserFile> callback);

        Task StartProcessingFiles(FileType fileType, string language, string mimeType, bool ignoreTextInQuotes,
            Action<UserFile> callback, IList<int> pageNumbers, int? creditsLimit, FileUploadResponse response, UserInfo currentUser);

        /// <summary>
        /// The details screen offers this only to a file in PaymentRequired status, and its
        /// callback there reloads the whole screen.
        /// </summary>
        Task RunRetryForFile(Guid fileId, Action<UserFile> successCallback);
    }
}
