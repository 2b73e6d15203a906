/*
 * Finds the stored user whose IsMe flag is set, through the generic repository's single-row query,
 * in blocking and awaitable forms.
 */
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Domain.Data;
using Cynelin.Mobile.Domain.Data.Interfaces;
using System;
using System.Threading.Tasks;

namespace BelneVik.Mobile.Domain.Data
{
    public class UserRepository : Repository<UserInfo, Guid>, IUserRepository
    {
        public UserInfo GetMySelf()
        {
            return FindOne(u => u.IsMe);
        }

        public async Task<UserInfo> GetMySelfAsync()
        {
            return await FindOneAsync(u => u.IsMe);
        }
    }
}
