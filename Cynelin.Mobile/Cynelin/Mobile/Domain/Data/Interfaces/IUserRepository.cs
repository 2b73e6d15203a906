/*
 * Adds a parameterless UserInfo lookup, in blocking and async forms, to the Guid-keyed UserInfo
 * repository.
 */
using BelneVik.Mobile.Domain.Data.Interfaces;
using System;
using System.Threading.Tasks;

namespace Cynelin.Mobile.Domain.Data.Interfaces
{
    public interface IUserRepository : IRepository<UserInfo, Guid>
    {
        UserInfo GetMySelf();

        Task<UserInfo> GetMySelfAsync();
    }
}
