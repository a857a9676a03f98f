/*
 * Tests the ADO.NET extension helpers on an in-memory SQLite database. Each test instance opens a
 * fresh connection and table and disposes them afterwards. The tests cover Guids written as binary
 * and read back, the rejection of non-Guid values, and ExecuteScalarEx narrowing whole numeric
 * results.
 */
using System;
using System.Data;
using System.Data.Common;
using MIVONEX.Common.Utilities.Extensions;
using Xunit;

namespace Program.Tests.Common
{
    /// <summary>The ADO.NET helpers on SQLite: Mono ships Mono.Data.Sqlite, loaded at run time (the net48 reference assemblies lack it).</summary>
    public class DBExtensionsTests : IDisposable
    {
        /// <summary>
        /// Passing true to Type.GetType makes a missing provider fail right at construction.
        /// ":memory:" gives a database that lives only as long as this connection, so every test
        /// starts with an empty table.
        /// </summary>
        private readonly DbConnection _connection = (DbConnection)Activator.CreateInstance(Type.GetType("Mono.Data.Sqlite.SqliteConnection, Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756", true), "Data Source=:memory:");

        public DBExtensionsTests()
        {
            _connection.Open();
            Command("create table item(id blob, name text, amount numeric)").ExecuteNonQuery();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        private DbCommand Command(string sql)
        {
            var command = _connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        private DbDataReader Read(string sql)
        {
            var reader = Command(sql).ExecuteReader();
            // The reader is left on the first row, so callers read column 0 directly.
            reader.Read();
            return reader;
        }

        [Fact]
        public void GuidIsWrittenAsBinaryAndReadBack()
        {
            var id = Guid.NewGuid();
            var insert = Command("insert into item values (@id, 'a', 1)");
            // The Guid goes in as its 16 bytes, and GetValueAsGuid is expected to turn the byte
            // array back into the same Guid.
            insert.AddParameter("@id", DbType.Binary, id.ToByteArray());
            insert.ExecuteNonQuery();
            Assert.Equal(id, insert.Parameters[0].GetValueAsGuid());
            Assert.Equal(id, Read("select id from item").GetGuidEx(0));
        }

        [Fact]
        public void ValuesOtherThanGuidOrBytesAreRejected()
        {
            Command("insert into item values (null, 'text', 1)").ExecuteNonQuery();
            // The name column holds text, which GetGuidEx refuses.
            Assert.Throws<ArgumentException>(() => Read("select name from item").GetGuidEx(0));
            var command = Command("");
            command.AddParameter("@g", DbType.String, "text");
            Assert.Throws<ArgumentException>(() => command.Parameters[0].GetValueAsGuid());
        }

        [Fact]
        public void WholeDecimalScalarsBecomeIntOrLong()
        {
            // 3000000000 exceeds int.MaxValue (2147483647), so the expected type is long. 12 fits
            // in an int, and 12.5 is expected to stay decimal.
            Command("insert into item values (null, 'a', 12), (null, 'b', 3000000000), (null, 'c', 12.5)").ExecuteNonQuery();
            // Assert.Equal compares boxed values here, so the result must really be an int 12, not
            // a long or a decimal.
            Assert.Equal(12, Command("select amount from item where name = 'a'").ExecuteScalarEx());
            Assert.Equal(3000000000L, Command("select amount from item where name = 'b'").ExecuteScalarEx());
            Assert.Equal(12.5m, Command("select amount from item where name = 'c'").ExecuteScalarEx());
        }
    }
}
