/*
 * Supplies an asynchronous SQLite connection.
 */
using TelviRen.Objects;
using SQLite;

namespace TelviRen.Interface
{
    public interface IDatabaseConnection
    {
        SQLiteAsyncConnection DbConnection();
    }
}
