/*
 * Checks file job statuses for the signed-in user and passes file additions, changes and deletions
 * to subscribers through three events. Subclasses call TaskStatusTimer_Elapsed, which asks the
 * user file service to check statuses unless checking is postponed or the user is absent, not
 * logged in or blocked. UpdateFileStatus and ProcessFileDeletion forward single-file updates to
 * the same service, handing it the current event delegates so that the same subscribers are
 * notified.
 */
using System;
using System.Threading.Tasks;

using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Domain;

namespace Cynelin.Mobile.Business.PlatformSpecific
{
    public abstract class JobStatusChecker
    {
        protected IUserFileService _userFileService;
        /// <summary>
        /// The moment until which status checks are skipped; null means no postponement.
        /// </summary>
        private DateTime? _postPoneDate;
        private ILogger _logger;

        protected JobStatusChecker(IUserFileService userFileService, ILogger logger)
        {
            _userFileService = userFileService;
            _logger = logger;
        }

        public virtual event Action<UserFile> FileAdded;
        public virtual event Action<UserFile> FileChanged;
        public virtual event Action<UserFile> FileDeleted;

        public async Task UpdateFileStatus(Guid fileId, Cynelin.Shared.Domain.FileStatus status)
        {
            await _userFileService.UpdateFileStatus(fileId, status, FileAdded, FileChanged);
        }

        public async Task ProcessFileDeletion(Guid fileId)
        {
            await _userFileService.HandleFileDeletion(fileId, FileDeleted);
        }

        protected void TaskStatusTimer_Elapsed()
        {
            try
            {
                if (_postPoneDate.HasValue)
                {
                    var now = DateTime.Now;
                    if (now < _postPoneDate)
                    {
                        return;
                    }
                    else
                    {
                        // Once the moment has passed, the postponement is cleared, so later calls
                        // check without comparing dates.
                        _postPoneDate = null;
                    }
                }
                var currentUser = SessionService.CurrentUser;
                if (currentUser != null && currentUser.LoginStatus != Cynelin.Shared.Domain.LoginStatus.NotLogined && currentUser.LoginStatus != Cynelin.Shared.Domain.LoginStatus.Blocked)
                {
                    _userFileService.CheckFileStatuses(FileAdded, FileChanged, FileDeleted);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown, so a failed check ends quietly and
                // the next call tries again.
                _logger.LogException(ex, true);
            }
        }

        public void PostPoneSynchronization(DateTime tillMoment)
        {
            _postPoneDate = tillMoment;
        }
    }
}
