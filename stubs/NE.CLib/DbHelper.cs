// Stand-in for NE.CLib.Data.DbHelper (the maker's data library, not served): runs one SQL text on
// a connection of its own.
using Microsoft.Data.SqlClient;

namespace NE.CLib.Data;

public static class DbHelper
{
    public static void ExecuteSQL(string sql, string connectionString)
    {
        using var connection = new SqlConnection(connectionString);
        using var command = new SqlCommand(sql, connection);
        connection.Open();
        command.ExecuteNonQuery();
    }
}
