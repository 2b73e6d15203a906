/*
 * Starts server-side processing jobs for uploaded files and keeps each local file record's status
 * in step with the server's answer. StartProcessingFiles stores the uploaded file locally as
 * PreUploaded, then dispatches by file type to a Start*Task method. Each of those builds a
 * FileProcessingRequest, sends it with the session token and hands the response to
 * ProcessStartJobResponse. That method, and the not-enough-credits path it may enter, set the
 * file's status, save it to the repository and report the file through the caller's callback.
 * RunRetryForFile reuses the same credits path for overdue-payment retries. Dependencies are
 * resolved lazily from the global container on first use.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain.Data.Interfaces;
using Cynelin.Mobile.Infrastructure;
using Cynelin.Mobile.WebClient;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using UserFile = Cynelin.Mobile.Domain.UserFile;
using UserInfo = Cynelin.Mobile.Domain.UserInfo;

namespace Cynelin.Mobile.Business
{
    public class JobService : IJobService
    {
        private readonly Lazy<ILogger> _logger =
            new Lazy<ILogger>(() => GlobalContext.Container.Resolve<ILogger>());
        private readonly Lazy<IToastService> _toastService =
            new Lazy<IToastService>(() => GlobalContext.Container.Resolve<IToastService>());
        private readonly Lazy<IUserFileRepository> _userFileRepository =
            new Lazy<IUserFileRepository>(() => GlobalContext.Container.Resolve<IUserFileRepository>());
        private readonly Lazy<IUserFileApiClient> _fileApiClient =
            new Lazy<IUserFileApiClient>(() => GlobalContext.Container.Resolve<IUserFileApiClient>());
        /// <summary>
        /// This field is static, so the resolved provider is shared by every JobService instance,
        /// unlike the other lazily resolved fields.
        /// </summary>
        private static Lazy<IDeviceFeatureProvider> _deviceFeatureProvider =
            new Lazy<IDeviceFeatureProvider>(() => GlobalContext.Container.Resolve<IDeviceFeatureProvider>());
        private readonly Lazy<IAnalyticsService> _analyticsService =
            new Lazy<IAnalyticsService>(() => GlobalContext.Container.Resolve<IAnalyticsService>());
        private readonly Lazy<IUserFileService> _userFileService =
            new Lazy<IUserFileService>(() => GlobalContext.Container.Resolve<IUserFileService>());

        public async Task<Guid> StartImageProcessingTask(Guid userFileId, string fileName, string mimeType, 
            string documentLanguage, bool ignoreTextInQuotes, int? creditsLimit, Action<UserFile> callback)
        {
            // Image jobs use the same text uniqueness action as documents but send no page
            // numbers.
            FileProcessingRequest request = new FileProcessingRequest
            {
                FileName = fileName,
                Action = TaskAction.CheckTextUniqueness,
                Language = documentLanguage,
                UserFileId = userFileId,
                IgnoreTextInQuotes = ignoreTextInQuotes,
                CreditsLimit = creditsLimit,
                DeviceType = GetDeviceType()
            };
            FileProcessingResponse response = await _fileApiClient.Value.StartProcessingTask(SessionService.CurrentUser.Token, request);

            // ProcessStartJobResponse is async void and is not awaited. The JobId below can
            // therefore reach the caller before the file's status is saved and the callback runs.
            ProcessStartJobResponse(userFileId, request, response, mimeType, callback);

            return response.JobId;
        }

        public async Task<Guid> StartUrlProcessingTask(Guid fileId, string fileName, string mimeType, Action<UserFile> callback)
        {
            // URL jobs send only the action, file id and device type, with no name, language,
            // quote option or credits limit.
            FileProcessingRequest request = new FileProcessingRequest
            {
                Action = TaskAction.CheckUrlUniqueness,
                UserFileId = fileId,
                DeviceType = GetDeviceType()
            };
            FileProcessingResponse response = await _fileApiClient.Value.StartProcessingTask(SessionService.CurrentUser.Token, request);

            ProcessStartJobResponse(fileId, request, response, mimeType, callback);

            return response.JobId;
        }

        public async Task<Guid> StartDocumentProcessingTask(Guid fileId, string fileName, string mimeType, IList<int> pageNumbers, 
            string documentLanguage, bool ignoreTextInQuotes, int? creditsLimit, Action<UserFile> callback)
        {
            // Same fields as the image request, plus the caller's page numbers.
            FileProcessingRequest request = new FileProcessingRequest
            {
                FileName = fileName,
                Action = TaskAction.CheckTextUniqueness,
                UserFileId = fileId,
                PageNumbers = pageNumbers,
                Language = documentLanguage,
                IgnoreTextInQuotes = ignoreTextInQuotes,
                CreditsLimit = creditsLimit,
                DeviceType = GetDeviceType()
            };
            FileProcessingResponse response = await _fileApiClient.Value.StartProcessingTask(SessionService.CurrentUser.Token, request);

            ProcessStartJobResponse(fileId, request, response, mimeType, callback);

            return response.JobId;
        }

        public async Task StartProcessingFiles(FileType fileType, string language, string mimeType, bool ignoreTextInQuotes, 
            Action<UserFile> callback, IList<int> pageNumbers, int? creditsLimit, FileUploadResponse response, UserInfo currentUser)
        {
            UserFileUploadedDTO uploadedFile = response.UserFile;

            // The record is stored before any job starts, because the response handling later
            // fetches it by this id as a pre-uploaded file.
            Cynelin.Mobile.Domain.UserFile mobileUserFile = new Cynelin.Mobile.Domain.UserFile
            {
                Id = uploadedFile.Id,
                Name = uploadedFile.Name,
                Extension = uploadedFile.Extension,
                Type = fileType,
                UploadDate = uploadedFile.UploadDate,
                OwnerId = currentUser.Id,
                Status = FileStatus.PreUploaded
            };

            _userFileRepository.Value.InsertOrReplace(mobileUserFile);

            // Any other file type leaves the record stored as PreUploaded with no job started. The
            // job ids returned by the Start methods are discarded here.
            switch (fileType)
            {
                case FileType.Document:
                    await StartDocumentProcessingTask(mobileUserFile.Id, uploadedFile.Name, mimeType, pageNumbers, 
                        language, ignoreTextInQuotes, creditsLimit, callback);
                    break;
                case FileType.Image:
                    await StartImageProcessingTask(mobileUserFile.Id, uploadedFile.Name, mimeType, language, ignoreTextInQuotes, 
                        creditsLimit, callback);
                    break;
                case FileType.Url:
                    await StartUrlProcessingTask(mobileUserFile.Id, uploadedFile.Name, mimeType, callback);
                    break;
            }
        }

        public async Task RunRetryForFile(Guid fileId, Action<UserFile> successCallback)
        {
            UserInfo currentUser = SessionService.CurrentUser;
            UserFile file = await _userFileRepository.Value.GetByIdAsync(fileId);

            FileRetryProcessingRequest request = new FileRetryProcessingRequest
            {
                UserFileId = file.Id,
            };

            // Only the API call and the status handling are inside the try. Their failures are
            // logged rather than rethrown.
            try
            {
                FileRetryProcessingResponse response =
                    await _fileApiClient.Value.RetryPaymentOverdueJob(currentUser.Token, request);

                // Any status other than these three gets no toast and no callback.
                switch (response.Status)
                {
                    case FileProcessingResponseStatus.Success:
                        _toastService.Value.ShowRetryOverdueSuccessMessage();
                        successCallback(file);
                        break;
                    case FileProcessingResponseStatus.PaymentRequired:
                        _toastService.Value.ShowRetryFailByOverdueMessage();
                        break;
                    case FileProcessingResponseStatus.NotEnoughCreditsToProcessWholeFile:
                        // The retry response is passed where a TaskProcessingResponse is expected,
                        // which supplies its credit figures and JobId.
                        ProcessNotEnoughCreditsForWholeFileResponse(file.Id, response,
                            userFile =>
                            {
                                // successCallback fires only when the reduced job starts. A
                                // PaymentRequired outcome is saved but not reported to it.
                                if (userFile.Status == FileStatus.Starting)
                                {
                                    successCallback(userFile);
                                }
                            });
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex);
            }
        }

        /// <summary>
        /// Because this method is async void, callers continue without waiting, and exceptions
        /// thrown here do not reach them. The JobId from the response is assigned before the status
        /// is checked.
        /// </summary>
        private async void ProcessStartJobResponse(Guid userFileId, FileProcessingRequest request, FileProcessingResponse response,
            string mimeType, Action<UserFile> callback = null)
        {
            UserFile userFile = await _userFileService.Value.GetPreUploadedUserFile(userFileId);
            userFile.JobId = response.JobId;
            
            switch (response.Status)
            {
                case FileProcessingResponseStatus.Success:
                    userFile.Status = FileStatus.Starting;
                    _userFileRepository.Value.Update(userFile);

                    // Image uploads also report the request language. Every other file type, URLs
                    // included, goes to the document event.
                    if (userFile.Type == FileType.Image)
                    {
                        _analyticsService.Value.UserUploadedImageFile(
                            userFile, request.Language, response.CreditsUsed, response.BillingPackageType);
                    }
                    else
                    {
                        _analyticsService.Value.UserUploadedDocumentFile(
                            userFile, response.CreditsUsed, response.BillingPackageType);
                    }

                    callback?.Invoke(userFile);
                    break;
                case FileProcessingResponseStatus.PaymentRequired:
                    userFile.Status = FileStatus.PaymentRequired;
                    _userFileRepository.Value.Update(userFile);
                    callback?.Invoke(userFile);
                    break;
                // This branch leaves status saving and the callback to the shared credits handler,
                // which loads the file from the repository by id.
                case FileProcessingResponseStatus.NotEnoughCreditsToProcessWholeFile:
                    ProcessNotEnoughCreditsForWholeFileResponse(userFileId, response, callback);
                    break;
                // Any other status marks the file Error and still reports it through the callback.
                default:
                    userFile.Status = FileStatus.Error;
                    _userFileRepository.Value.Update(userFile);
                    callback?.Invoke(userFile);
                    break;
            }
        }

        /// <summary>
        /// Shows a toast with the credits to charge and the credits available before start,
        /// offering two actions. The first sends a request to process the same JobId with the
        /// available credits. Success then marks the file Starting, Error marks it PaymentRequired,
        /// and any other status changes nothing and skips the callback. The second action marks the
        /// file PaymentRequired directly. In each handled case the file loaded here is saved and
        /// passed to the callback.
        /// </summary>
        private void ProcessNotEnoughCreditsForWholeFileResponse(Guid userFileId, TaskProcessingResponse response, 
            Action<UserFile> callback)
        {
            // The file is loaded once, synchronously, before the toast, and both actions later
            // update this same instance.
            UserFile file = _userFileRepository.Value.GetById(userFileId);

            _toastService.Value.ShowNotEnoughCreditsToProcessWholeFileMessage(response.CreditsToCharge, response.CreditsAvailableBeforeStart,
                async () =>
                {
                    ProcessJobForAvailableCreditsRequest request =
                        new ProcessJobForAvailableCreditsRequest() {JobId = response.JobId, UserFileId = userFileId};

                    ProcessJobForAvailableCreditsResponse processJobForAvailableCreditsResponse =
                        await _fileApiClient.Value.ProcessJobForAvailableCredits(
                            SessionService.CurrentUser.Token, request);

                    switch (processJobForAvailableCreditsResponse.Status)
                    {
                        case ProcessJobForAvailableCreditsResponseStatus.Success:
                            file.Status = FileStatus.Starting;
                            _userFileRepository.Value.Update(file);
                            callback?.Invoke(file);
                            break;

                        case ProcessJobForAvailableCreditsResponseStatus.Error:
                            file.Status = FileStatus.PaymentRequired;
                            _userFileRepository.Value.Update(file);
                            callback?.Invoke(file);
                            break;
                    }
                    
                }, () =>
                {
                    file.Status = FileStatus.PaymentRequired;
                    _userFileRepository.Value.Update(file);
                    callback?.Invoke(file);
                });
        }

        private DeviceType GetDeviceType()
        {
            return _deviceFeatureProvider.Value.GetCurrentDeviceType();
        }
    }
}
