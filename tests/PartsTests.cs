/*
 * Checks three small helpers: whether credentials are complete, the 32-bit FNV-1a string hash, and
 * SQLite last-insert-rowid readers as int and long.
 */
using System;
using Accounts;
using DataReaders;
using Hashing;
using Microsoft.Data.Sqlite;
using Xunit;

public class PartsTests
{
    [Fact]
    public void HasCredentialsNeedsBothUserNameAndPassword()
    {
        Assert.True(new Credentials { UserName = "u", Password = "p" }.HasCredentials());
        Assert.False(new Credentials { UserName = "", Password = "p" }.HasCredentials());
        // A password of only spaces counts as missing, just like an empty or null one.
        Assert.False(new Credentials { UserName = "u", Password = "  " }.HasCredentials());
        Assert.False(new Credentials { UserName = "u" }.HasCredentials());
    }

    [Fact]
    public void Fnv1aHashesNullEmptyAndText()
    {
        // Null hashes to 0, which differs from the empty-string result.
        Assert.Equal(0u, Fnv1aHasher.ComputeHash(null));
        // Empty input runs no rounds, so the result is the standard FNV-1a 32-bit offset basis.
        Assert.Equal(2166136261u, Fnv1aHasher.ComputeHash(""));
        // One character means one xor and multiply round on the offset basis.
        Assert.Equal(0xE40C292Cu, Fnv1aHasher.ComputeHash("a"));
    }

    [Fact]
    public void LastInsertRowIdReadsTheLastInsert()
    {
        using var con = new SqliteConnection("Data Source=:memory:");
        con.Open();
        using var cmd = con.CreateCommand();
        cmd.CommandText = "CREATE TABLE t (v TEXT); INSERT INTO t (v) VALUES ('a'); INSERT INTO t (v) VALUES ('b');";
        cmd.ExecuteNonQuery();
        // Two inserts into a fresh table give rowid 2.
        Assert.Equal(2, con.LastInsertRowIdAsInt());
        Assert.Equal(2L, con.LastInsertRowIdAsLong());

        cmd.CommandText = "INSERT INTO t (rowid, v) VALUES (3000000000, 'c')";
        cmd.ExecuteNonQuery();
        Assert.Equal(3000000000L, con.LastInsertRowIdAsLong());
        // 3000000000 is above int.MaxValue (2147483647), so only the long reader can return it.
        Assert.Throws<OverflowException>(() => con.LastInsertRowIdAsInt());
    }
}
