// Stand-in, not a real database client: the part that the Oracle (Oracle.DataAccess.Client) and
// SQL Server (System.Data.SqlClient) client stand-ins share. It runs the SQL it is given on a local
// SQLite database file through Microsoft.Data.Sqlite; the connection string is a SQLite one.
using System;
using Microsoft.Data.Sqlite;

namespace SqliteStandIn
{
    public class Connection : SqliteConnection
    {
        public Connection(string connectionString) : base(connectionString)
        {
        }

        // Fails as the real client's does when there is no server to reach.
        public override void Open()
        {
            if (String.IsNullOrEmpty(ConnectionString))
                throw new InvalidOperationException("The connection string is empty");
            base.Open();
        }
    }

    public class Command<TReader> : SqliteCommand where TReader : Reader, new()
    {
        public new TReader ExecuteReader()
        {
            return new TReader { _reader = base.ExecuteReader() };
        }
    }

    /// <summary>
    /// Not IDisposable, unlike real readers; GetValue gives SQLite's long, double, string or
    /// byte[].
    /// </summary>
    public class Reader
    {
        internal SqliteDataReader _reader;

        public bool HasRows
        {
            get { return _reader.HasRows; }
        }

        public int FieldCount
        {
            get { return _reader.FieldCount; }
        }

        public bool Read()
        {
            return _reader.Read();
        }

        public object GetValue(int i)
        {
            return _reader.GetValue(i);
        }

        public void Close()
        {
            _reader.Close();
        }
    }
}
