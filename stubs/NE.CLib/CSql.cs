// Stand-in for NE.CLib.Data.CSql (the maker's data library, not served): runs a SqlCommand on its
// own connection, opening it before and closing it after.
using System.Data;
using Microsoft.Data.SqlClient;

namespace NE.CLib.Data;

public static class CSql
{
    /// <summary>The first result set of the command.</summary>
    public static DataTable Select(SqlCommand command)
    {
        var datos = new DataSet();
        Abierta(command, () => new SqlDataAdapter(command).Fill(datos));
        return datos.Tables.Count > 0 ? datos.Tables[0] : new DataTable();
    }

    public static void Execute(SqlCommand command)
    {
        Abierta(command, command.ExecuteNonQuery);
    }

    public static object ExecuteScalar(SqlCommand command)
    {
        return Abierta(command, command.ExecuteScalar);
    }

    private static T Abierta<T>(SqlCommand command, Func<T> accion)
    {
        command.Connection.Open();
        try
        {
            return accion();
        }
        finally
        {
            command.Connection.Close();
        }
    }
}
