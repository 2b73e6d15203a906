/*
 * Adds owner-based queries for UserFile rows and a bulk delete on top of the generic repository.
 * The changedSince overload narrows results to rows updated later than a given time, or falls back
 * to all of the owner's files.
 */
using BelneVik.Mobile.Domain.Data.Interfaces;
using Cynelin.Mobile.Domain.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cynelin.Mobile.Domain.Data
{
    public class UserFileRepository : Repository<UserFile, Guid>, IUserFileRepository
    {
        public async Task<IEnumerable<UserFile>> GetByUserId(Guid id)
        {
            return await FindAsync(f => f.OwnerId == id);
        }

        public async Task<IEnumerable<UserFile>> GetByUserId(Guid id, DateTime? changedSince)
        {
            if (changedSince.HasValue)
            {
                // The comparison is strict, so a file whose UpdatedOn equals changedSince exactly
                // is left out.
                return await FindAsync(f => f.OwnerId == id && f.UpdatedOn > changedSince.Value);
            }
            else
            {
                return await GetByUserId(id);
            }
            
        }

        public async Task DeleteAll()
        {
            // Loads every row first, then deletes them one at a time, awaiting each before the
            // next.
            foreach (var file in await GetAllAsync())
            {
                await SqlConnection.DeleteAsync(file);
            }
        }
    }
}
