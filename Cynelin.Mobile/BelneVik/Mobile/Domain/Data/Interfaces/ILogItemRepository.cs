// Written for the build: the repository of logged errors.
using Cynelin.Mobile.Domain;

namespace BelneVik.Mobile.Domain.Data.Interfaces
{
    public interface ILogItemRepository : IRepository<LogItem, long>
    {
    }
}
