// Stand-in for the SQL Server client (System.Data.SqlClient), not the real one: it runs the SQL it
// is given on a local SQLite database file through Microsoft.Data.Sqlite (SqliteStandIn.cs).
namespace System.Data.SqlClient
{
    /// <summary>
    /// No parameterless constructor, unlike System.Data.SqlClient.
    /// </summary>
    public class SqlConnection : SqliteStandIn.Connection
    {
        public SqlConnection(string connectionString) : base(connectionString)
        {
        }
    }

    public class SqlCommand : SqliteStandIn.Command<SqlDataReader>
    {
    }

    public class SqlDataReader : SqliteStandIn.Reader
    {
    }
}
