// Written for the build: the repository of user settings.
using System;
using Cynelin.Mobile.Domain;

namespace BelneVik.Mobile.Domain.Data.Interfaces
{
    public interface IUserSettingsRepository : IRepository<UserSettings, Guid>
    {
    }
}
