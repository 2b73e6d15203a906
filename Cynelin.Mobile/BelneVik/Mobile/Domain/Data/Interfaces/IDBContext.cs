/*
 * Exposes an asynchronous SQLite connection through a read-only property.
 */
using SQLite;

namespace BelneVik.Mobile.Domain.Data.Interfaces
{
    public interface IDBContext
    {
        SQLiteAsyncConnection SqlConnection { get; }
    }
}
