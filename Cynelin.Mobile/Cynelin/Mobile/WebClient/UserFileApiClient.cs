/*
 * Manages a user's files on the server: uploading, starting and retrying processing jobs, listing
 * files and statuses, recalculating credits, deleting, and producing download links. Every server
 * call except the raw byte upload takes its client from GetReusableHttpClient(token). Reads go
 * through GetRequestResultObjectAsync with a parameter collection, and writes go through
 * PostRequestObjectAsync with a request object. Several reads return only the Files or File
 * property of a wrapper response. GetFileDownloadLink is the one synchronous member and makes no
 * request; it only assembles a URL.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using BelneVik.Mobile.WebClient;
using Cynelin.Shared.Domain;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text;

namespace Cynelin.Mobile.WebClient
{
    public class UserFileApiClient : BaseApiClient, IUserFileApiClient
    {
        /// <summary>
        /// The upload runs in three ordered steps. First it registers the file and receives an
        /// UploadUrl and a FileId, then it PUTs the bytes to that URL, and finally it asks the
        /// server to process the FileId. The name is sent Base64-encoded from its UTF-8 bytes, so
        /// "a.pdf" goes out as "YS5wZGY=".
        /// </summary>
        public async Task<FileUploadResponse> UploadNewFile(string token, string fileName, string extension,
            string mimeType, byte[] fileStream, FileType fileType)
        {
            var startUploadCommand = "api/FileUpload/CreateUploadFileRequest";
            var processUploadedCommand = "api/FileUpload/ProcessUploadedFile";

            var client = GetReusableHttpClient(token);
            var convertedFileName = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(fileName));
            var uploadRequest = new CreateUploadFileRequest() { FileName = convertedFileName, MimeType = mimeType, FileType = fileType, Extension = extension };
            var jToken = await PostRequestObjectAsync(client, uploadRequest, startUploadCommand);

            var uploadFileCreation = jToken.ToObject<CreateFileUploadResponse>();

            // The bytes go to UploadUrl as a ByteArrayContent body through a new HttpClient with
            // no token attached. CheckResultStatus inspects that response before the processing
            // step runs.
            var uploadingClient = new HttpClient();
            var returnResult = await uploadingClient.PutAsync(uploadFileCreation.UploadUrl, new ByteArrayContent(fileStream));
            CheckResultStatus(returnResult);

            client = GetReusableHttpClient(token);
            // Processing is requested with only the FileId from the first step; the name, type and
            // bytes are not sent again.
            jToken = await PostRequestObjectAsync(client, new ProcesseUploadedFileRequest() { FileId = uploadFileCreation.FileId }, processUploadedCommand);

            return jToken.ToObject<FileUploadResponse>();

        }

        public async Task<FileProcessingResponse> StartProcessingTask(string token, FileProcessingRequest request)
        {
            var methodName = "api/Job/StartProcessingTask";

            var client = GetReusableHttpClient(token);

            var response = await PostRequestObjectAsync(client, request, methodName);
            return response.ToObject<FileProcessingResponse>();
        }

        /// <summary>
        /// GetUserFiles and GetFileStatuses send an empty parameter collection and return only the
        /// Files collection of the converted wrapper.
        /// </summary>
        public async Task<IEnumerable<UserFileDTOLite>> GetUserFiles(string token)
        {
            var methodName = "api/UserFile/GetFiles";
            var client = GetReusableHttpClient(token);
            var parameters = CreateInstanceOfParams();

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<GetFilesResponse>().Files;
        }

        public async Task<IEnumerable<UserFileStatusDTO>> GetFileStatuses(string token)
        {
            var methodName = "api/UserFile/GetStatuses";

            var client = GetReusableHttpClient(token);
            var parameters = CreateInstanceOfParams();
            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<GetFileStatusesResponse>().Files;
        }

        public async Task<UserFileStatusDTO> GetFileStatus(string token, System.Guid fileId)
        {

            var methodName = "api/UserFile/GetFileStatus";

            var client = GetReusableHttpClient(token);

            var parameters = CreateInstanceOfParams();
            parameters.Add("fileId", fileId.ToString());

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<GetFileStatusResponse>().File;
        }

        /// <summary>
        /// markAsRead is sent under the key markRead via bool.ToString, which yields "True" or
        /// "False" with a capital letter.
        /// </summary>
        public async Task<UserFileDTO> GetUserFile(string token, System.Guid fileId, bool markAsRead)
        {
            var methodName = "api/UserFile/GetFile";

            var client = GetReusableHttpClient(token);

            var parameters = CreateInstanceOfParams();
            parameters.Add("fileId", fileId.ToString());
            parameters.Add("markRead", markAsRead.ToString());

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<GetFileResponse>().File;
        }

        /// <summary>
        /// Posts the file Id, the chosen page numbers and the quotes flag, and returns only
        /// CreditsCount from the reply.
        /// </summary>
        public async Task<int> RecalculateCreditsForPages(string token, System.Guid fileId, IList<int> pagesList, bool ignoreTextInQuotes)
        {
            var methodName = "api/FileUpload/RecalculateCreditsForPages";
            var client = GetReusableHttpClient(token);
            var jTokenObject = await PostRequestObjectAsync(client, new RecalculateCreditsForPagesRequest()
            {
                FileId = fileId,
                IgnoreTextInQuotes = ignoreTextInQuotes,
                PageNumbers = pagesList
            }, methodName);

            var result = jTokenObject.ToObject<RecalculateCreditsForPagesResponse>();
            return result.CreditsCount;
        }

        /// <summary>
        /// Returns true only when the reply's Status equals DeleteFileStatus.Success. Any other
        /// status gives false rather than an exception from this method.
        /// </summary>
        public async Task<bool> DeleteUserFile(string token, System.Guid fileId)
        {
            var methodName = "api/UserFile/DeleteFile";

            var client = GetReusableHttpClient(token);

            var request = new DeleteFileRequest
            {
                FileId = fileId,
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            var deleteFileResponse = response.ToObject<DeleteFileResponse>();
            return deleteFileResponse.Status == DeleteFileStatus.Success;
        }

        /// <summary>
        /// Builds the URL without contacting the server. It joins _serverApiPath, a slash,
        /// FileDownload/DownloadResultFile, a question mark and GetQueryString over token, fileId
        /// and downloadType, so the user token is part of the returned link.
        /// </summary>
        public string GetFileDownloadLink(string userToken, System.Guid fileId, DownloadType type)
        {
            var methodName = "FileDownload/DownloadResultFile";
            var parameters = CreateInstanceOfParams();
            parameters.Add("token", userToken);
            parameters.Add("fileId", fileId.ToString());
            parameters.Add("downloadType", type.ToString());

            return $"{_serverApiPath}/{methodName}" + "?" + GetQueryString(parameters);
        }

        /// <summary>
        /// Unlike GetFileDownloadLink, this calls the server. The token both selects the client and
        /// is repeated as a parameter, and the path has no api/ prefix.
        /// </summary>
        public async Task<FileDownloadResponse> GetFileDownloadInfo(string token, System.Guid fileId, DownloadType type)
        {
            var methodName = "FileDownload/GetDownloadFileInfo";

            var client = GetReusableHttpClient(token);
            var parameters = CreateInstanceOfParams(true);
            parameters.Add("token", token);
            parameters.Add("fileId", fileId.ToString());
            parameters.Add("downloadType", type.ToString());
            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<FileDownloadResponse>();
        }

        /// <summary>
        /// Both job calls post the caller's request object unchanged to their api/Job endpoint and
        /// convert the reply into the matching response type.
        /// </summary>
        public async Task<FileRetryProcessingResponse> RetryPaymentOverdueJob(string token, FileRetryProcessingRequest request)
        {
            var methodName = "api/Job/RetryPaymentOverdueJob";

            var client = GetReusableHttpClient(token);

            var response = await PostRequestObjectAsync(client, request, methodName);
            return response.ToObject<FileRetryProcessingResponse>();
        }

        public async Task<ProcessJobForAvailableCreditsResponse> ProcessJobForAvailableCredits(string token, ProcessJobForAvailableCreditsRequest request)
        {
            var methodName = "api/Job/ProcessJobForAvailableCredits";

            var client = GetReusableHttpClient(token);

            var response = await PostRequestObjectAsync(client, request, methodName);
            return response.ToObject<ProcessJobForAvailableCreditsResponse>();
        }

        /// <summary>
        /// Follows the same steps as GetFileDownloadInfo, minus the downloadType parameter.
        /// </summary>
        public async Task<FileDownloadResponse> GetDownloadResults(string token, Guid fileId)
        {
            var methodName = "FileDownload/GetDownloadResults";

            var client = GetReusableHttpClient(token);
            var parameters = CreateInstanceOfParams(true);
            parameters.Add("token", token);
            parameters.Add("fileId", fileId.ToString());
            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<FileDownloadResponse>();
        }
    }
}
