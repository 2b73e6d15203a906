/*
 * Declares the user-file contract: upload a file, start processing on it, read its status, then
 * fetch, download or delete it, with each call given a token string. After upload, files are
 * addressed by Guid, and the retry and credit-based calls take request DTOs paired with their own
 * response types.
 */
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cynelin.Mobile.WebClient
{
    public interface IUserFileApiClient
    {
        Task<FileUploadResponse> UploadNewFile(string token, string fileName, string extension, string mimeType, byte[] fileStream, FileType fileType);

        Task<IEnumerable<UserFileDTOLite>> GetUserFiles(string token);

        Task<FileProcessingResponse> StartProcessingTask(string token, FileProcessingRequest request);

        Task<IEnumerable<UserFileStatusDTO>> GetFileStatuses(string token);

        Task<UserFileStatusDTO> GetFileStatus(string token, Guid fileId);

        Task<UserFileDTO> GetUserFile(string token, Guid fileId, bool markAsRead);

        Task<bool> DeleteUserFile(string token, Guid fileId);

        /// <summary>
        /// The one synchronous member: it returns a link string directly instead of a Task, while
        /// GetFileDownloadInfo returns a response object for the same id and download type.
        /// </summary>
        string GetFileDownloadLink(string userToken, Guid fileId, DownloadType type);

        Task<FileDownloadResponse> GetFileDownloadInfo(string token, Guid fileId, DownloadType type);

        Task<FileRetryProcessingResponse> RetryPaymentOverdueJob(string token, FileRetryProcessingRequest request);

        Task<ProcessJobForAvailableCreditsResponse> ProcessJobForAvailableCredits(string token, ProcessJobForAvailableCreditsRequest request);

        Task<FileDownloadResponse> GetDownloadResults(string token, Guid fileId);

        Task<int> RecalculateCreditsForPages(string token, Guid fileId, IList<int> pagesList, bool ignoreTextInQuotes);
    }
}
