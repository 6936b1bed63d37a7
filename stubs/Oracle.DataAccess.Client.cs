// Stand-in for Oracle's ODP.NET client (Oracle.DataAccess.Client), not the real one: it runs the SQL
// it is given on a local SQLite database file through Microsoft.Data.Sqlite (SqliteStandIn.cs).
using Microsoft.Data.Sqlite;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// No connection-string constructor, unlike ODP.NET.
    /// </summary>
    public class OracleConnection : SqliteStandIn.Connection
    {
        public OracleConnection() : base(null)
        {
        }
    }

    public class OracleCommand : SqliteStandIn.Command<OracleDataReader>
    {
    }

    public class OracleDataReader : SqliteStandIn.Reader
    {
    }

    public static class OracleParameterCollectionExtensions
    {
        public static SqliteParameter Add(this SqliteParameterCollection parameters, string name, object value)
        {
            return parameters.AddWithValue(name, value);
        }
    }
}
