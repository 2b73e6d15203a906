/*
 * Declares generic query and persistence operations for identifier-keyed entities, most offered in
 * both a blocking and a Task-returning form.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelneVik.Mobile.Domain.Data.Interfaces
{
    /// <summary>
    /// T must be a class implementing IDomainEntity&lt;TId&gt; with a parameterless constructor,
    /// and TId is contravariant because it is only accepted as input.
    /// </summary>
    public interface IRepository<T, in TId>
        where T : class, IDomainEntity<TId>, new()
    {
        IEnumerable<T> GetAll();

        Task<IEnumerable<T>> GetAllAsync();

        /// <summary>
        /// Predicates are expression trees rather than delegates, so implementations can inspect or
        /// translate them.
        /// </summary>
        IEnumerable<T> Find(Expression<Func<T, bool>> predicate);

        Task<IEnumerable<T>> FindAsync(Expression<Func<T, bool>> predicate);

        T GetById(TId id);

        Task<T> GetByIdAsync(TId id);

        T FindOne(Expression<Func<T, bool>> predicate);

        Task<T> FindOneAsync(Expression<Func<T, bool>> predicate);

        int InsertOrReplace(T entity);

        Task<int> InsertOrReplaceAsync(T entity);

        void Update(T entity);

        Task<int> UpdateAsync(T entity);

        int Delete(T entity);

        Task<int> DeleteAsync(T entity);

        int SaveAll(IEnumerable<T> entities);

        Task<int> SaveAllAsync(IEnumerable<T> entities);
    }
}
