/*
 * Gives LogItem entities, keyed by long, the generic repository's operations unchanged.
 */
using BelneVik.Mobile.Domain.Data.Interfaces;
namespace Cynelin.Mobile.Domain.Data
{
    public class LogItemRepository : Repository<LogItem, long>, ILogItemRepository
    {
    }
}
