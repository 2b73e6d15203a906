/*
 * Extends the UserFile repository, keyed by Guid, with Guid lookups, including one that takes an
 * optional change timestamp, and a parameterless DeleteAll.
 */
using BelneVik.Mobile.Domain.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cynelin.Mobile.Domain.Data.Interfaces
{
    public interface IUserFileRepository : IRepository<UserFile, Guid>
    {
        Task<IEnumerable<UserFile>> GetByUserId(Guid id);
        Task<IEnumerable<UserFile>> GetByUserId(Guid id, DateTime? changedSince);
        Task DeleteAll();
    }
}
