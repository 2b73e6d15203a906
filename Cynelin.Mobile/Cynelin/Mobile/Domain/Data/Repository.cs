/*
 * Generic SQLite repository for entities with CreatedOn and UpdatedOn stamps. Each operation has
 * an awaitable form over sqlite-net's async API. Its blocking twin waits on that same call via
 * Result or Wait. Writes stamp timestamps before the row is sent, and reads build their query on
 * Table<T>.
 */
using BelneVik.Mobile.Domain;
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Cynelin.Mobile.Domain.Data
{
    public class Repository<T, TId> : IRepository<T, TId> where T : class, IDomainEntity<TId>, new()
    {
        /// <summary>
        /// Static fields in a generic class are separate for each closed type. Each
        /// Repository&lt;T, TId&gt; combination therefore caches its own reference to whatever
        /// connection IDBContext hands out.
        /// </summary>
        private static object _lockObject = new object();
        private static SQLite.SQLiteAsyncConnection _sqLiteAsyncConnection;

        public static SQLite.SQLiteAsyncConnection SqlConnection
        {
            get 
            {
                if (_sqLiteAsyncConnection == null)
                {
                    lock (_lockObject)
                    {
                        if (_sqLiteAsyncConnection == null)
                        {
                            // Resolved lazily on first use, so the container must have an
                            // IDBContext registered before any query runs.
                            _sqLiteAsyncConnection = GlobalContext.Container.Resolve<IDBContext>().SqlConnection;
                        }
                    }
                }

                return _sqLiteAsyncConnection;
            }
        }

        public IEnumerable<T> GetAll()
        {
            // Result blocks the calling thread until the async query completes.
            return GetAllAsync().Result;
        }

        public virtual async Task<IEnumerable<T>> GetAllAsync()
        {
            return await SqlConnection.Table<T>().ToListAsync();
        }

        public IEnumerable<T> Find(Expression<Func<T, bool>> predicate)
        {
            return FindAsync(predicate).Result;
        }
        public async Task<IEnumerable<T>> FindAsync(Expression<Func<T, bool>> predicate)
        {
            return await SqlConnection.Table<T>().Where(predicate).ToListAsync();
        }

        public virtual T GetById(TId id)
        {
            return SqlConnection.FindAsync<T>(id).Result;
        }

        public virtual async Task<T> GetByIdAsync(TId id)
        {
            return await SqlConnection.FindAsync<T>(id);
        }

        public T FindOne(Expression<Func<T, bool>> predicate)
        {
            // Returns the first row matching the predicate, or null when none match.
            return SqlConnection.FindAsync<T>(predicate).Result;
        }

        public async Task<T> FindOneAsync(Expression<Func<T, bool>> predicate)
        {
            return await SqlConnection.FindAsync<T>(predicate);
        }

        /// <summary>
        /// Sets UpdatedOn on every call. Because CreatedOn is kept when already set, a replace of a
        /// loaded entity changes only UpdatedOn, e.g. created 09:00 and saved again at 10:00 gives
        /// CreatedOn 09:00, UpdatedOn 10:00.
        /// </summary>
        public int InsertOrReplace(T entity)
        {
            // CreatedOn is stamped only on an entity that has none, so an insert-or-replace of a
            // stored entity keeps its original creation time.
            if (entity.CreatedOn == default(DateTime))
                entity.CreatedOn = DateTime.Now;
            entity.UpdatedOn = DateTime.Now;
            return SqlConnection.InsertOrReplaceAsync(entity).Result;
        }

        public async Task<int> InsertOrReplaceAsync(T entity)
        {
            if (entity.CreatedOn == default(DateTime))
                entity.CreatedOn = DateTime.Now;
            entity.UpdatedOn = DateTime.Now;
            return await SqlConnection.InsertOrReplaceAsync(entity);
        }

        public void Update(T entity)
        {
            // Update leaves CreatedOn untouched and refreshes only UpdatedOn.
            entity.UpdatedOn = DateTime.Now;
            SqlConnection.UpdateAsync(entity).Wait();
        }

        public async Task<int> UpdateAsync(T entity)
        {
            entity.UpdatedOn = DateTime.Now;
            return await SqlConnection.UpdateAsync(entity);
        }

        public virtual int Delete(T entity)
        {
            return SqlConnection.DeleteAsync(entity).Result;
        }

        public virtual async Task<int> DeleteAsync(T entity)
        {
            return await SqlConnection.DeleteAsync(entity);
        }

        public int SaveAll(IEnumerable<T> entities)
        {
            foreach (T entity in entities)
            {
                // Unlike InsertOrReplace, this overwrites CreatedOn on every entity, even one
                // already stamped, and leaves UpdatedOn as it is.
                entity.CreatedOn = DateTime.Now;
            }
            return SqlConnection.InsertAllAsync(entities).Result;
        }

        public async Task<int> SaveAllAsync(IEnumerable<T> entities)
        {
            foreach (T entity in entities)
            {
                entity.CreatedOn = DateTime.Now;
            }
            return await SqlConnection.InsertAllAsync(entities);
        }
    }
}
