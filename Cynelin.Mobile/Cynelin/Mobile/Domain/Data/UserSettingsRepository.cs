/*
 * Gives UserSettings entities, keyed by Guid, the generic repository's operations unchanged.
 */
using BelneVik.Mobile.Domain.Data.Interfaces;
using Cynelin.Mobile.Domain.Data;
using System;

namespace Cynelin.Mobile.Domain.Data
{
    public class UserSettingsRepository : Repository<UserSettings, Guid>, IUserSettingsRepository
    {
    }
}
