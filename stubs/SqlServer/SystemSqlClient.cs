// Stand-in for System.Data.SqlClient (the older SQL Server ADO.NET provider) that 004 and 006 use:
// the same classes as the Microsoft.Data.SqlClient stand-in, which hands the work to PostgreSQL.
namespace System.Data.SqlClient;

public class SqlConnection(string connectionString) : Microsoft.Data.SqlClient.SqlConnection(connectionString);

public class SqlParameter : Microsoft.Data.SqlClient.SqlParameter;

public class SqlCommand : Microsoft.Data.SqlClient.SqlCommand
{
    public SqlCommand() { }

    public SqlCommand(string cmdText, SqlConnection connection) : base(cmdText, connection) { }
}

public class SqlDataAdapter(SqlCommand selectCommand) : Microsoft.Data.SqlClient.SqlDataAdapter(selectCommand);

public class SqlBulkCopy(SqlConnection connection) : Microsoft.Data.SqlClient.SqlBulkCopy(connection);
