// Written for the build: polls the file statuses on a timer while it is started.
using System.Timers;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Business.PlatformSpecific;

namespace com.cynelin.co.app.AndroidServices
{
    /// <summary>
    /// Adds a timer to the shared JobStatusChecker; each tick calls the base
    /// TaskStatusTimer_Elapsed, and Start and Stop turn the polling on and off.
    /// </summary>
    public class AndroidJobStatusChecker : JobStatusChecker, IJobStatusChecker
    {
        /// <summary>
        /// At 3000 ms, statuses are checked about every three seconds while the timer is started.
        /// </summary>
        private const double PollIntervalMilliseconds = 3000;
        private readonly Timer _taskStatusTimer;

        public AndroidJobStatusChecker(IUserFileService userFileService, ILogger logger) : base(userFileService, logger)
        {
            _taskStatusTimer = new Timer(PollIntervalMilliseconds);
            // A System.Timers.Timer raises Elapsed on a thread-pool thread, so code reached from a
            // tick does not run on the UI thread.
            _taskStatusTimer.Elapsed += (sender, args) => TaskStatusTimer_Elapsed();
        }

        public void Start()
        {
            _taskStatusTimer.Start();
        }

        public void Stop()
        {
            _taskStatusTimer.Stop();
        }
    }
}
