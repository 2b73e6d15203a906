/*
 * Keeps the device's local store of the signed-in user's files in step with the file server, and
 * drives uploads, deletions and result downloads. Uploads go to the server API; on success they
 * are handed to the job service, and on failure a toast is shown and the caller's callback gets
 * null. CheckFileStatuses, SynchronizeFilesWithServer and UpdateFileStatus compare server state
 * with repository rows, write changes through RefreshFileInfoFromServer and the two field-copy
 * helpers, and raise add, change and delete handlers on the UI thread. Those three methods share
 * one static semaphore, so only one of them runs at a time across every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using BelneVik.Mobile.Infrastructure.Exceptions;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Business.Interfaces.Presenters;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Domain.Data.Interfaces;
using Cynelin.Mobile.WebClient;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Responses;

namespace Cynelin.Mobile.Business
{
    public class UserFileService : IUserFileService
    {
        /// <summary>
        /// Each dependency is resolved from the global container on first use, not when the service
        /// is built, so the container only needs to hold it by the time a method touches it.
        /// </summary>
        private readonly Lazy<IUserRepository> _userRepository = new Lazy<IUserRepository>(() => GlobalContext.Container.Resolve<IUserRepository>());
        private readonly Lazy<ILogger> _logger = new Lazy<ILogger>(() => GlobalContext.Container.Resolve<ILogger>());
        private readonly Lazy<IToastService> _toastService = new Lazy<IToastService>(() => GlobalContext.Container.Resolve<IToastService>());
        private readonly Lazy<IUserFileRepository> _userFileRepository = new Lazy<IUserFileRepository>(() => GlobalContext.Container.Resolve<IUserFileRepository>()); 
        private readonly Lazy<IUserFileApiClient> _fileApiClient = new Lazy<IUserFileApiClient>(() => GlobalContext.Container.Resolve<IUserFileApiClient>());
        private readonly Lazy<IUIThreadInvoker> _uiThreadInvoker = new Lazy<IUIThreadInvoker>(() => GlobalContext.Container.Resolve<IUIThreadInvoker>());
        private readonly Lazy<IJobService> _jobService = new Lazy<IJobService>(() => GlobalContext.Container.Resolve<IJobService>());
        private readonly Lazy<IConfigurationApiClient> _configurationApiClient = new Lazy<IConfigurationApiClient>(() => GlobalContext.Container.Resolve<IConfigurationApiClient>());
        private readonly Lazy<IDownloadService> _downloadService = new Lazy<IDownloadService>(() => GlobalContext.Container.Resolve<IDownloadService>());

        /// <summary>
        /// Extensions are stored lowercase with their leading dot, because IsMultiPageFileType
        /// lowercases its input before the lookup.
        /// </summary>
        public IList<string> _multiPageDocumentFormats = new []
        {
            ".doc",
            ".docx",
            ".pdf",
            ".rtf"
        };

        /// <summary>
        /// Static and limited to one holder, so CheckFileStatuses, SynchronizeFilesWithServer and
        /// UpdateFileStatus never overlap, even across instances. It is not re-entrant: helpers
        /// those methods call, such as RefreshFileInfoFromServer, HandleFileDeletion and
        /// GetUserFiles, must not take it.
        /// </summary>
        private static SemaphoreSlim _fileExistenceSemaphoreSlim = new SemaphoreSlim(1, 1);

        public async Task UploadNewFile(FileType fileType, string fileName, string extension, string mimeType, byte[] fileStream,
            string language, bool ignoreTextInQuotes, Action<UserFile> callback, IList<int> pageNumbers = null, int? creditsLimit = null)
        {
            // Any failure, whether in the server call, the job start or a null session user, is
            // logged and turned into callback(null), so callers learn the outcome only through the
            // callback.
            try
            {
                var currentUser = SessionService.CurrentUser;
                var currentUserToken = currentUser.Token;
                await RunUploadFile(fileType, fileName, extension, mimeType, fileStream, currentUserToken, 
                    currentUser, language, ignoreTextInQuotes, callback, pageNumbers, creditsLimit);
            }
            catch (Exception e)
            {
                _logger.Value.LogException(e, true);
                callback.Invoke(null);
            }
        }

        public async Task<IEnumerable<UserFile>> GetUserFiles()
        {
            var currentUser = SessionService.CurrentUser;            
            return await _userFileRepository.Value.GetByUserId(currentUser.Id);
        }

        public async Task<IEnumerable<UserFile>> GetChangedUserFiles(DateTime? shutDownTime)
        {
            var currentUser = SessionService.CurrentUser;
            return await _userFileRepository.Value.GetByUserId(currentUser.Id, shutDownTime);
        }

        /// <summary>
        /// For each server status entry: a file missing locally is fetched and raised as added, and
        /// a file whose status differs is refreshed and raised as changed. A row marked as being
        /// deleted is skipped. Afterwards, local rows the server no longer lists are removed and
        /// raised as deleted.
        /// </summary>
        public async Task CheckFileStatuses(Action<UserFile> fileAddedHandler, Action<UserFile> fileChangedHandler, Action<UserFile> fileDeletedHandler)
        {
            try
            {
                await _fileExistenceSemaphoreSlim.WaitAsync();
                // This early return still passes through the finally block, which releases the
                // semaphore.
                if (string.IsNullOrEmpty(SessionService.CurrentUser.Token))
                {
                    return;
                }

                var fileStatuses = await _fileApiClient.Value.GetFileStatuses(SessionService.CurrentUser.Token);

                // The server list is materialised once because it is enumerated again, per local
                // file, when deletions are found below.
                var userFileStatusDtos = fileStatuses as IList<UserFileStatusDTO> ?? fileStatuses.ToList();
                foreach (var userFileStatusDTO in userFileStatusDtos)
                {
                    var userFile = await _userFileRepository.Value.GetByIdAsync(userFileStatusDTO.Id);
                    Action<UserFile> targetHandler = null;
                    if (userFile == null)
                    {
                        // RefreshFileInfoFromServer logs its own failures, so a file the server
                        // could not return may come back as a placeholder row holding only its id
                        // and owner.
                        userFile = await RefreshFileInfoFromServer(userFileStatusDTO.Id);
                        targetHandler = fileAddedHandler;
                    }
                    else
                    {
                        if (userFile.IsBeingDeleted)
                        {
                            continue;
                        }

                        if (userFile.Status != userFileStatusDTO.Status)
                        {
                            userFile = await RefreshFileInfoFromServer(userFile.Id);

                            targetHandler = fileChangedHandler;
                        }
                    }

                    // userFile is declared inside the loop, so each queued UI callback captures
                    // that iteration's file, not the last one.
                    if (targetHandler != null && userFile != null)
                    {
                        _uiThreadInvoker.Value.InvokeOnUIThread(() =>
                        {
                            targetHandler(userFile);
                        });
                    }
                }

                // Rows with Unknown status are kept even when the server does not list them;
                // SynchronizeFilesWithServer handles exactly those rows instead.
                var deletedFiles = (await GetUserFiles()).Where(uf => userFileStatusDtos.All(fs => fs.Id != uf.Id))
                    .Where(f => f.Status != FileStatus.Unknown);

                foreach (var deletedFile in deletedFiles)
                {
                    // With no delete handler, vanished files are not removed locally at all,
                    // because HandleFileDeletion is the step that deletes the row.
                    if (fileDeletedHandler != null)
                    {
                        await HandleFileDeletion(deletedFile.Id, fileDeletedHandler);
                    }
                }
            }
            catch (WebException)
            {
                // ignored
            }
            catch (NetworkFailureException)
            {
                // ignored
            }
            catch (Exception e)
            {
                // Other exceptions are swallowed when they have no inner exception, or when the
                // inner one is exactly NetworkFailureException or WebException. The type check
                // uses GetType equality, so subclasses of those two are rethrown.
                if (e.InnerException == null ||
                    (e.InnerException.GetType() == typeof(NetworkFailureException) || 
                     e.InnerException.GetType() == typeof(WebException)))
                {
                    //ignored
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                _fileExistenceSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Example: ".PDF" becomes ".pdf" and matches, but "pdf" without the dot does not. A null
        /// extension throws.
        /// </summary>
        public bool IsMultiPageFileType(string extension)
        {
            return _multiPageDocumentFormats.Contains(extension.ToLower());
        }

        /// <summary>
        /// Makes sure a local row exists for every file the server lists, copies the summary fields
        /// into it, then deletes local rows that the server no longer lists and that still have
        /// Unknown status.
        /// </summary>
        public async Task SynchronizeFilesWithServer()
        {
            try
            {
                await _fileExistenceSemaphoreSlim.WaitAsync();
                var currentUser = SessionService.CurrentUser;
                var serverFiles = await _fileApiClient.Value.GetUserFiles(currentUser.Token);
                IList<UserFile> files = (await _userFileRepository.Value.GetByUserId(currentUser.Id)).ToList();
                foreach (UserFileDTOLite fileDTO in serverFiles)
                {
                    var file = await _userFileRepository.Value.GetByIdAsync(fileDTO.Id);
                    if (file == null)
                    {
                        // The placeholder row is stored first so the field copy below can update
                        // it. Its owner is replaced with the session user's id once
                        // UpdateLiteFileFields finds a changed field.
                        file = new UserFile {Id = fileDTO.Id, OwnerId = fileDTO.Id};     
                        await _userFileRepository.Value.InsertOrReplaceAsync(file);
                    }
                    else
                    {
                        if (file.IsBeingDeleted)
                        {
                            continue;
                        }

                        if (!files.Any(f => f.Id == file.Id))
                        {
                            files.Add(file);
                        }
                    }
                    
                    await UpdateLiteFileFields(file, fileDTO);
                }

                // The deletion pass iterates over a copy, because it removes items from files
                // while looping.
                var fileDeletionList = files.ToList();
                foreach (var userFile in fileDeletionList)
                {
                    if (!serverFiles.Any(f => f.Id == userFile.Id) && userFile.Status == FileStatus.Unknown)
                    {
                        files.Remove(userFile);
                        await _userFileRepository.Value.DeleteAsync(userFile);
                    }
                }
            } 
            catch (NetworkFailureException)
            {
                // ignored
            }
            catch (Exception e)
            {
                // Same rule as in CheckFileStatuses. NetworkFailureException is caught above, but
                // a bare WebException reaches this block and is ignored only when it has no inner
                // exception.
                if (e.InnerException == null ||
                    (e.InnerException.GetType() == typeof(NetworkFailureException) ||
                     e.InnerException.GetType() == typeof(WebException)))
                {
                    // ignore
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                _fileExistenceSemaphoreSlim.Release();
            }
        }

        public Task<UserFile> GetUserFileDetails(Guid fileId)
        {
            // Passing true asks the server to mark the file as read while returning its full
            // details.
            return RefreshFileInfoFromServer(fileId, true);
        }

        /// <summary>
        /// Results exist only for files with Success status. Other statuses, or results that are
        /// still empty after one refresh attempt, give null.
        /// </summary>
        public async Task<PlagiarismResultDTO> GetFileResults(Guid fileId)
        {
            var file = await _userFileRepository.Value.GetByIdAsync(fileId);

            if (file.Status == FileStatus.Success)
            {
                if (string.IsNullOrEmpty(file.PlagiarismResults))
                {
                    //try to synchronize from server
                    try
                    {
                        // A network failure here is not fatal: the method goes on with whatever
                        // the local row already holds.
                        file = await RefreshFileInfoFromServer(fileId);
                    }
                    catch (NetworkFailureException)
                    {
                        // ignored
                    }
                    catch (Exception e)
                    {
                        if (e.InnerException == null ||
                            (e.InnerException.GetType() == typeof(NetworkFailureException) || 
                             e.InnerException.GetType() == typeof(WebException)))
                        {
                            //ignored
                        }
                        else
                        {
                            throw;                            
                        }
                    }
                }

                if (!string.IsNullOrEmpty(file.PlagiarismResults))
                {
                    // PlagiarismResults holds the result DTO as JSON text, copied unchanged from
                    // the server by UpdateFileFields.
                    return JsonConvert.DeserializeObject<PlagiarismResultDTO>(file.PlagiarismResults);
                }
            }

            return null;
        }

        /// <summary>
        /// Deletion is marked locally before the server call so a concurrent status check or sync
        /// skips the row. The local row is then removed whatever the server returns; when the call
        /// fails, the mark is taken back and the error passed on.
        /// </summary>
        public async Task<bool> DeleteFile(Guid fileId)
        {
            // Postpones the job status checker's synchronization until seven seconds from now, so
            // a scheduled sync does not run while this deletion is in flight.
            GlobalContext.Container.Resolve<IJobStatusChecker>().PostPoneSynchronization(DateTime.Now.AddSeconds(7));

            var file = await _userFileRepository.Value.GetByIdAsync(fileId);
            file.IsBeingDeleted = true;
            await _userFileRepository.Value.UpdateAsync(file);
            bool result;
            try
            {
                result = await _fileApiClient.Value.DeleteUserFile(SessionService.CurrentUser.Token, fileId);
            }
            catch
            {
                // Any failure, network or otherwise, clears the mark and saves the row again, so
                // later status checks and syncs stop skipping it.
                file.IsBeingDeleted = false;
                await _userFileRepository.Value.UpdateAsync(file);
                throw;
            }

            // A false result from the server still reaches this line, so the local row is removed
            // and false is returned.
            await _userFileRepository.Value.DeleteAsync(file);

            return result;
        }

        public async Task<string> DownloadResultFile(Guid fileId, DownloadType downloadType)
        {
            // The token comes from the user repository here, not from SessionService as in the
            // upload and sync methods.
            var currentUser = await _userRepository.Value.GetMySelfAsync();
            var response = await _fileApiClient.Value.GetFileDownloadInfo(currentUser.Token, fileId, downloadType);
            // The file name and MIME type come from the server response, and the string returned
            // is whatever the download service gives back for the started download.
            return _downloadService.Value.StartDownloadFile(response.PublicUrl, response.FileName, response.MimeType);
        }

        public UserFile GetUserFile(Guid fileId)
        {
            // Synchronous read from the local store only; no server call, and null when the row is
            // missing.
            return _userFileRepository.Value.GetById(fileId);
        }
        
        /// <summary>
        /// The local row wins; the server is asked only when the row is missing, for example right
        /// after a pre-upload.
        /// </summary>
        public async Task<UserFile> GetPreUploadedUserFile(Guid fileId)
        {
            var userFile = _userFileRepository.Value.GetById(fileId);

            if (userFile == null)
            {
                userFile = await RefreshFileInfoFromServer(fileId);
            }

            return userFile;
        }

        public async Task<string> GetFilePublicLink(Guid userFileId)
        {
            var currentUser = await _userRepository.Value.GetMySelfAsync();
            return await _configurationApiClient.Value.GetPublicFileUrl(currentUser.Token, userFileId);
        }

        public async Task<string> DownloadResultsPDF(Guid userFileId)
        {
            var currentUser = await _userRepository.Value.GetMySelfAsync();
            var response = await _fileApiClient.Value.GetDownloadResults(currentUser.Token, userFileId);
            return _downloadService.Value.StartDownloadFile(response.PublicUrl, response.FileName, response.MimeType);
        }

        public async Task<int> RecalculateCreditsForPages(Guid fileId, IList<int> pages, bool ignoreTextInQuotes)
        {
            var currentUser = await _userRepository.Value.GetMySelfAsync();
            return await _fileApiClient.Value.RecalculateCreditsForPages(currentUser.Token, fileId, pages, ignoreTextInQuotes);
        }

        /// <summary>
        /// Always returns the local row, creating a placeholder owned by the session user when none
        /// exists. A failure after the repository read is logged rather than thrown, so callers may
        /// get a row that was not refreshed.
        /// </summary>
        public async Task<UserFile> RefreshFileInfoFromServer(Guid fileId, bool markAsRead = false)
        {
            var userFile = await _userFileRepository.Value.GetByIdAsync(fileId);
            try
            {
                var currentUser = SessionService.CurrentUser;
                if (userFile == null)
                {
                    userFile = new UserFile{Id = fileId, OwnerId = currentUser.Id};
                    // The placeholder is stored before the server call, so it stays in the
                    // repository even when the call fails.
                    await _userFileRepository.Value.InsertOrReplaceAsync(userFile);
                }

                var file = await _fileApiClient.Value.GetUserFile(currentUser.Token, fileId, markAsRead);
                await UpdateFileFields(userFile, file);
            }
            catch (Exception e)
            {
                _logger.Value.LogException(e, true);
            }

            return userFile;
        }

        /// <summary>
        /// Applies a status pushed for one file. Success and Cancelled pull full details, including
        /// results, from the server; any other status is only written locally. A file not yet
        /// stored is fetched and raised as added. Errors are logged and never reach the caller.
        /// </summary>
        public async Task UpdateFileStatus(Guid fileId, FileStatus fileStatus, Action<UserFile> onFileAdded, Action<UserFile> onFileChanged)
        {
            try
            {
                await _fileExistenceSemaphoreSlim.WaitAsync();
                var userFile = await _userFileRepository.Value.GetByIdAsync(fileId);
                if (userFile != null)
                {
                    if (fileStatus == FileStatus.Success || fileStatus == FileStatus.Cancelled)
                    {
                        userFile = await RefreshFileInfoFromServer(fileId);
                    }
                    else
                    {
                        userFile.Status = fileStatus;
                        await _userFileRepository.Value.UpdateAsync(userFile);
                    }
                    // Both handlers run on the UI thread, and the null-conditional call lets
                    // callers pass null for either.
                    _uiThreadInvoker.Value.InvokeOnUIThread(() => { onFileChanged?.Invoke(userFile); });
                    return;
                }

                userFile = await RefreshFileInfoFromServer(fileId);
                _uiThreadInvoker.Value.InvokeOnUIThread(() => { onFileAdded?.Invoke(userFile); });
            }
            catch (Exception e)
            {
                _logger.Value.LogException(e, true);
            }
            finally
            {
                _fileExistenceSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Does not take the shared semaphore, because CheckFileStatuses calls it while holding it.
        /// A file that is already gone raises no handler.
        /// </summary>
        public async Task HandleFileDeletion(Guid fileId, Action<UserFile> onFileDeleted)
        {
            var userFile = await _userFileRepository.Value.GetByIdAsync(fileId);
            if (userFile == null)
            {
                return;
            }

            await _userFileRepository.Value.DeleteAsync(userFile);
            // The handler receives the row object that was just deleted from the repository.
            _uiThreadInvoker.Value.InvokeOnUIThread(() => { onFileDeleted?.Invoke(userFile); });
        }

        /// <summary>
        /// The summary fields go through the change-gated copy first; the detail fields are then
        /// always written and saved, so one call can save the row twice.
        /// </summary>
        private async Task UpdateFileFields(UserFile file, UserFileDTO userFileDTO)
        {
            await UpdateLiteFileFields(file, userFileDTO);
            file.FileTextContent = userFileDTO.FileTextContent;
            file.Url = userFileDTO.Url;
            file.PlagiarismResults = userFileDTO.PlagiarismResults;
            file.CreditsUsed = userFileDTO.CreditsUsed;
            file.SelectedPages = userFileDTO.SelectedPages;
            file.IsDummyFile = userFileDTO.IsDummyFile;
            file.AIGeneratedProbability = userFileDTO.AIGeneratedProbability;
            await _userFileRepository.Value.UpdateAsync(file);
        }

        private async Task UpdateLiteFileFields(UserFile file, UserFileDTOLite userFileDTO)
        {
            // Only a difference in Status, Name or IsUnread triggers the copy. Example: the server
            // reports 40 instead of 35 percent with the same status, name and unread flag, so the
            // local PlagiarismLevel stays 35.
            if (file.Status != userFileDTO.Status || file.Name != userFileDTO.Name || file.IsUnread != userFileDTO.IsUnread)
            {
                file.OwnerId = SessionService.CurrentUser.Id;
                file.Name = userFileDTO.Name;
                file.Extension = userFileDTO.Extension;
                file.PlagiarismLevel = userFileDTO.PlagiarismPercent;
                file.Type = userFileDTO.Type;
                file.UploadDate = userFileDTO.UploadDate;
                file.Status = userFileDTO.Status;
                file.IsUnread = userFileDTO.IsUnread;
                file.IsDummyFile = userFileDTO.IsDummyFile;
                file.AIGeneratedProbability = userFileDTO.AIGeneratedProbability;
                await _userFileRepository.Value.UpdateAsync(file);
            }
        }

        /// <summary>
        /// Uploads a file so the server can measure it, and passes the reported id, word count,
        /// page count, size and credit cost to the presenter. No processing job is started and no
        /// callback is involved.
        /// </summary>
        public async Task PreUploadNewFile(FileType fileType, string fileName, string extension, byte[] fileStream, string mimeType, IDocumentUploadPresenter presenter)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException("fileStream");
            }

            var currentUserToken = SessionService.CurrentUser.Token;
            var uploadResponse = await _fileApiClient.Value
                .UploadNewFile(currentUserToken, fileName, extension, mimeType, fileStream, fileType);
            switch (uploadResponse.Status)
            {
                case FileUploadResponseStatus.Success:
                    var fileDTO = uploadResponse.UserFile;
                    presenter.InitFileValues(fileDTO.Id, fileDTO.WordsCount, fileDTO.PagesCount, fileDTO.FileSize, fileDTO.CreditsWillBeUsed);
                    break;
                case FileUploadResponseStatus.ValidationError:
                    // A missing validation status is treated as OtherError. Any other status value
                    // shows nothing.
                    switch (uploadResponse.ValidationStatus ?? FileValidationResponseStatus.OtherError)
                    {
                        case FileValidationResponseStatus.SizeLimitError:
                            // The casts avoid integer division. Example: FileLength 250000 and
                            // AllowedLength 100000 give 2.5, which rounds up to 3.
                            var size = (int)Math.Ceiling((double) uploadResponse.FileLength / uploadResponse.AllowedLength);
                            // All three dialog choices are no-ops here, because this path has
                            // nothing to retry or cancel.
                            _toastService.Value.ShowFileContentLimitDialog(size, () => { }, () => { }, () => { });
                            break;
                        case FileValidationResponseStatus.OtherError:
                            _toastService.Value.ShowFileUploadErrorMessage();
                            break;
                    }
                    break;
                case FileUploadResponseStatus.Unauthorized:
                    _toastService.Value.ShowFileUploadErrorMessage();
                    break;
            }
        }

        /// <summary>
        /// Validates, uploads, then either starts processing through the job service or reports the
        /// failure. On the error paths that invoke it, the callback gets null. A null byte array
        /// throws before any server call; UploadNewFile catches that and passes null to the
        /// callback.
        /// </summary>
        private async Task<FileUploadResponse> RunUploadFile(FileType fileType, string fileName, string extension, string mimeType, byte[] fileStream,
            string currentUserToken, UserInfo currentUser, string language, bool ignoreTextInQuotes, Action<UserFile> callback, IList<int> pageNumbers = null, int? creditsLimit = null)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException("fileStream");
            }

            var response = await _fileApiClient.Value.UploadNewFile(currentUserToken, fileName, extension, mimeType, fileStream, fileType);
            switch (response.Status)
            {
                case FileUploadResponseStatus.Success:
                    // The job service receives the whole upload response along with the language,
                    // page and credit options; what it does with the callback after that is its
                    // own concern.
                    await _jobService.Value.StartProcessingFiles(fileType, language, mimeType, ignoreTextInQuotes, 
                        callback, pageNumbers, creditsLimit, response, currentUser);                    
                    break;
                case FileUploadResponseStatus.ValidationError:
                    // As in PreUploadNewFile, a null validation status counts as OtherError. A
                    // validation status matching neither case shows nothing and leaves the
                    // callback uninvoked.
                    switch (response.ValidationStatus ?? FileValidationResponseStatus.OtherError)
                    {
                        case FileValidationResponseStatus.SizeLimitError:
                            var size = (int) Math.Ceiling((double) response.FileLength / response.AllowedLength);
                            _toastService.Value.ShowFileContentLimitDialog(size, 
                                               // Both retry choices upload the same bytes again
                                               // without a credits limit through UploadNewFile, which
                                               // logs a failed retry and gives the callback null.
                                               async () => await UploadNewFile(fileType, fileName, extension, mimeType, fileStream,
                                                   language, ignoreTextInQuotes, callback, pageNumbers), 
                                               () => callback.Invoke(null), 
                                               async () => await UploadNewFile(fileType, fileName, extension, mimeType, fileStream,
                                                   language, ignoreTextInQuotes, callback, pageNumbers));
                            break;
                        case FileValidationResponseStatus.OtherError:
                            _toastService.Value.ShowFileUploadErrorMessage();
                            callback(null);
                            break;
                    }
                    break;
                case FileUploadResponseStatus.Unauthorized:
                    _toastService.Value.ShowFileUploadErrorMessage();
                    callback(null);
                    break;
            }

            return response;
        }
    }
}
