/*
 * Reads the rowid SQLite gave the latest insert on this connection by running a one-off scalar
 * query, then converting the result to int or long.
 */
using Microsoft.Data.Sqlite;
using static System.Convert;

namespace DataReaders
{
    public static class SqliteRowIdExtensions
    {
        private const string SqlSelectIdInsert = "SELECT last_insert_rowid()";

        private const string SqlIdInsert = "last_insert_rowid()";

        public static int LastInsertRowIdAsInt(this SqliteConnection con)
        {
            using (SqliteCommand cmd = con.CreateCommand())
            {
                cmd.CommandText = SqlSelectIdInsert;
                // Convert.ToInt32 throws OverflowException once a rowid passes int range; the long
                // variant covers those.
                return ToInt32(cmd.ExecuteScalar());
            }
        }

        public static long LastInsertRowIdAsLong(this SqliteConnection con)
        {
            using (SqliteCommand cmd = con.CreateCommand())
            {
                cmd.CommandText = SqlSelectIdInsert;
                return ToInt64(cmd.ExecuteScalar());
            }
        }
    }
}
