// Written for the build: the status poller its callers start, stop and feed; JobStatusChecker is its base.
using System;
using System.Threading.Tasks;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business.Interfaces.PlatformSpecific
{
    public interface IJobStatusChecker
    {
        event Action<UserFile> FileAdded;
        event Action<UserFile> FileChanged;
        event Action<UserFile> FileDeleted;

        void Start();

        void Stop();

        Task UpdateFileStatus(Guid fileId, FileStatus status);

        Task ProcessFileDeletion(Guid fileId);

        void PostPoneSynchronization(DateTime tillMoment);
    }
}
