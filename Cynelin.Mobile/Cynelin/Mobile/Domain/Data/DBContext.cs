/*
 * Opens one shared SQLite connection on first access and creates the UserSettings, UserFile,
 * LogItem and UserInfo tables. The calling thread waits while a worker task does this setup.
 */
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using SQLite;
using System.Threading;
using System.Threading.Tasks;

namespace Cynelin.Mobile.Domain.Data
{
    public class DBContext : IDBContext
    {
        private object _lockObject = new object();
        private SQLiteAsyncConnection dataBaseConnection;
        private ManualResetEvent _resetEvents = new ManualResetEvent(false);

        public SQLiteAsyncConnection SqlConnection
        {
            get
            {
                if (dataBaseConnection == null)
                {
                    lock (_lockObject)
                    {
                        // Checked again inside the lock, so threads queued behind the first caller
                        // reuse its connection instead of opening another.
                        if (dataBaseConnection == null)
                        {
                            _resetEvents.Reset();

                            Task.Run(() =>
                            {
                                InitializeConnection();
                            });

                            // Blocks this thread until InitializeConnection calls Set.
                            _resetEvents.WaitOne();
                        }
                    }
                }

                return dataBaseConnection;
            }
        }

        private void InitializeConnection()
        {
            var connection = new SQLiteAsyncConnection(GlobalContext.Container.Resolve<DBConfig>().DBPath, true);
            connection.CreateTablesAsync<UserSettings, UserFile, LogItem, UserInfo>().Wait();
            // The field is assigned only after table creation has finished. A caller that passes
            // the unlocked null check therefore never gets a connection whose tables are missing.
            dataBaseConnection = connection;
            _resetEvents.Set();
        }
    }
}
