// Stand-in for Microsoft.Data.SqlClient (SQL Server's ADO.NET provider): SQL Server can't run here,
// so SqlConnection, SqlCommand, SqlParameter, SqlDataAdapter and SqlBulkCopy hand their work to
// PostgreSQL through Npgsql, rewriting the T-SQL the project sends (see TSql). Only the members
// the project calls.
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace Microsoft.Data.SqlClient;

/// <summary>
/// Each Execute call and each Fill builds a fresh Npgsql command through Preparar on the wrapped
/// connection, which must already be open, except for Fill, which opens and closes it itself.
/// Parameters become Npgsql parameters through ANpgsql. A stored procedure is looked up in pg_proc
/// to choose between CALL, whose single row fills the OUTPUT parameters, and SELECT from a
/// function. Leer turns each result set into a DataTable for SqlDataAdapter, and SqlBulkCopy sends
/// one INSERT per row in a single batch.
/// </summary>
public class SqlConnection : IDisposable
{
    internal NpgsqlConnection Npgsql { get; }

    public SqlConnection(string connectionString)
    {
        Npgsql = new NpgsqlConnection(connectionString);
    }

    public string ConnectionString => Npgsql.ConnectionString;

    public ConnectionState State => Npgsql.State;

    public void Open() => Npgsql.Open();

    public void Close() => Npgsql.Close();

    public void Dispose() => Npgsql.Dispose();
}

public class SqlParameter
{
    public string ParameterName { get; set; }
    public object Value { get; set; }
    public DbType? DbType { get; set; }
    public SqlDbType? SqlDbType { get; set; }
    public ParameterDirection Direction { get; set; } = ParameterDirection.Input;

    public SqlParameter() { }

    public SqlParameter(string parameterName, SqlDbType dbType)
    {
        ParameterName = parameterName;
        SqlDbType = dbType;
    }

    internal string Nombre => ParameterName.TrimStart('@');

    internal bool EsSalida => Direction != ParameterDirection.Input;

    /// <summary>
    /// Text goes as an untyped literal, so PostgreSQL converts it to the column's type the way SQL
    /// Server converts implicitly; a DateTime goes as datetime, without a time zone.
    /// </summary>
    internal NpgsqlParameter ANpgsql()
    {
        var texto = SqlDbType is System.Data.SqlDbType.VarChar or System.Data.SqlDbType.NVarChar
            || DbType is System.Data.DbType.String or System.Data.DbType.AnsiString;
        return Value switch
        {
            null or DBNull => new NpgsqlParameter(Nombre, NpgsqlDbType.Unknown) { Value = DBNull.Value },
            DateTime fecha => new NpgsqlParameter(Nombre, NpgsqlDbType.Timestamp) { Value = DateTime.SpecifyKind(fecha, DateTimeKind.Unspecified) },
            string or char => new NpgsqlParameter(Nombre, NpgsqlDbType.Unknown) { Value = Value.ToString() },
            _ when texto => new NpgsqlParameter(Nombre, NpgsqlDbType.Unknown) { Value = Convert.ToString(Value, CultureInfo.InvariantCulture) },
            _ => new NpgsqlParameter(Nombre, Value)
        };
    }
}

public class SqlParameterCollection : Collection<SqlParameter>
{
    public SqlParameter Add(string parameterName, SqlDbType sqlDbType)
    {
        var parametro = new SqlParameter(parameterName, sqlDbType);
        Add(parametro);
        return parametro;
    }
}

public class SqlCommand : IDisposable
{
    public string CommandText { get; set; }
    public SqlConnection Connection { get; set; }
    public CommandType CommandType { get; set; } = CommandType.Text;
    public int CommandTimeout { get; set; } = 30;
    public SqlParameterCollection Parameters { get; } = new();

    public SqlCommand() { }

    public SqlCommand(string cmdText) => CommandText = cmdText;

    public SqlCommand(string cmdText, SqlConnection connection)
    {
        CommandText = cmdText;
        Connection = connection;
    }

    public int ExecuteNonQuery()
    {
        using var comando = Preparar();
        if (!_llamada)
            return comando.ExecuteNonQuery();
        using var lector = comando.ExecuteReader();
        LeerSalidas(lector);
        return -1;
    }

    public object ExecuteScalar()
    {
        using var comando = Preparar();
        return comando.ExecuteScalar();
    }

    /// <summary>
    /// Does nothing, unlike SqlClient's, which releases the command; here each Execute call creates
    /// and disposes its own Npgsql command, so there is nothing to release.
    /// </summary>
    public void Dispose() { }

    /// <summary>Runs the command and reads every result set, labelled as SQL Server labels them.</summary>
    internal List<DataTable> Leer()
    {
        var tablas = new List<DataTable>();
        var etiquetas = TSql.Etiquetas(CommandText);
        using var comando = Preparar();
        using var lector = comando.ExecuteReader();
        if (_llamada)
        {
            LeerSalidas(lector);
            return tablas;
        }
        while (!lector.IsClosed && lector.FieldCount > 0)
        {
            var tabla = new DataTable(tablas.Count == 0 ? "Table" : "Table" + tablas.Count);
            tabla.Load(lector);
            foreach (DataColumn columna in tabla.Columns)
                if (etiquetas.TryGetValue(columna.ColumnName, out var escrita))
                    columna.ColumnName = escrita;
            tablas.Add(tabla);
        }
        return tablas;
    }

    /// <summary>True when the last prepared command is a CALL, whose row holds the OUTPUT values.</summary>
    private bool _llamada;

    /// <summary>
    /// The Npgsql command to read from. A stored procedure becomes CALL (or a SELECT from a function
    /// that returns rows) with named arguments; a DECLARE batch runs its declarations and
    /// assignments here, and its variables go on as parameters of the statement that is left.
    /// </summary>
    private NpgsqlCommand Preparar()
    {
        var parametros = Parameters.Select(p => p.ANpgsql()).ToList();
        string texto;
        _llamada = false;
        if (CommandType == CommandType.StoredProcedure)
        {
            // A procedure that returns rows is a function in PostgreSQL; the others are procedures.
            var nombre = TSql.Traducir(CommandText).Replace("\"", "").ToLowerInvariant();
            var partes = nombre.Contains('.') ? nombre.Split('.', 2) : ["public", nombre];
            using (var clase = new NpgsqlCommand("SELECT p.prokind FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = $1 AND p.proname = $2 LIMIT 1", Connection.Npgsql))
            {
                clase.Parameters.Add(new NpgsqlParameter { Value = partes[0] == "dbo" ? "public" : partes[0] });
                clase.Parameters.Add(new NpgsqlParameter { Value = partes[1] });
                _llamada = clase.ExecuteScalar()?.ToString() != "f";
            }
            var argumentos = Parameters.Select(p => $"{p.Nombre.ToLowerInvariant()} => {(p.Direction == ParameterDirection.Output ? "NULL" : "@" + p.Nombre)}");
            texto = $"{(_llamada ? "CALL" : "SELECT * FROM")} {nombre}({string.Join(", ", argumentos)})";
            parametros.RemoveAll(p => Parameters.First(s => s.Nombre == p.ParameterName).Direction == ParameterDirection.Output);
        }
        else
        {
            var sentencias = TSql.Sentencias(CommandText);
            // SQL Server runs the whole batch at once, but here the leading DECLARE and SELECT @v
            // = statements run one by one before the rest, and only while another statement still
            // follows them.
            while (sentencias.Count > 1 && Regex.IsMatch(sentencias[0], @"^(DECLARE|SELECT\s+@\w+\s*=)", RegexOptions.IgnoreCase))
            {
                Variable(sentencias[0], parametros);
                sentencias.RemoveAt(0);
            }
            texto = string.Join(";\n", sentencias.Select(s => TSql.Traducir(s)));
        }
        var comando = new NpgsqlCommand(texto, Connection.Npgsql) { CommandTimeout = CommandTimeout };
        comando.Parameters.AddRange(parametros.ToArray());
        return comando;
    }

    /// <summary>DECLARE @v TYPE [= value] or SELECT @v = expr FROM ...: the last row's value wins.</summary>
    private void Variable(string sentencia, List<NpgsqlParameter> parametros)
    {
        var declarar = Regex.Match(sentencia, @"^DECLARE\s+@(\w+)\s+(.+?)(?:\s*=\s*(.+))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        var asignar = Regex.Match(sentencia, @"^SELECT\s+@(\w+)\s*=\s*(.+?)(\s+FROM\s.*)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        var nombre = declarar.Success ? declarar.Groups[1].Value : asignar.Groups[1].Value;
        var consulta = declarar.Success
            ? (declarar.Groups[3].Success ? $"SELECT CAST({declarar.Groups[3].Value} AS {TSql.Traducir(declarar.Groups[2].Value, true)})" : null)
            : TSql.Traducir($"SELECT {asignar.Groups[2].Value}{asignar.Groups[3].Value}");
        object valor = DBNull.Value;
        if (consulta != null)
        {
            using var comando = new NpgsqlCommand(consulta, Connection.Npgsql) { CommandTimeout = CommandTimeout };
            comando.Parameters.AddRange(parametros.Select(p => p.Clone()).ToArray());
            using var lector = comando.ExecuteReader();
            var filas = 0;
            while (lector.Read()) { valor = lector.GetValue(0); filas++; }
            if (filas == 0 && !declarar.Success)
                return;
        }
        parametros.RemoveAll(p => p.ParameterName == nombre);
        parametros.Add(valor is DBNull ? new NpgsqlParameter(nombre, NpgsqlDbType.Unknown) { Value = valor } : new NpgsqlParameter(nombre, valor));
    }

    private void LeerSalidas(NpgsqlDataReader lector)
    {
        if (!lector.Read()) return;
        for (var i = 0; i < lector.FieldCount; i++)
        {
            var salida = Parameters.FirstOrDefault(p => p.EsSalida && p.Nombre.Equals(lector.GetName(i), StringComparison.OrdinalIgnoreCase));
            if (salida != null) salida.Value = lector.GetValue(i);
        }
    }
}

public class SqlDataAdapter : IDisposable
{
    private readonly SqlCommand _command;

    public SqlDataAdapter(SqlCommand selectCommand) => _command = selectCommand;

    /// <summary>Opens the connection if it is closed and closes it again, as SQL Server's does.</summary>
    public int Fill(DataSet dataSet)
    {
        var abrir = _command.Connection.State != ConnectionState.Open;
        if (abrir) _command.Connection.Open();
        try
        {
            var filas = 0;
            foreach (var tabla in _command.Leer())
            {
                tabla.TableName = dataSet.Tables.Count == 0 ? "Table" : "Table" + dataSet.Tables.Count;
                dataSet.Tables.Add(tabla);
                filas += tabla.Rows.Count;
            }
            return filas;
        }
        finally
        {
            if (abrir) _command.Connection.Close();
        }
    }

    public void Dispose() { }
}

public class SqlBulkCopy : IDisposable
{
    private readonly SqlConnection _connection;

    public SqlBulkCopy(SqlConnection connection) => _connection = connection;

    public string DestinationTableName { get; set; }

    /// <summary>Inserts every row, its columns matched to the table's by position.</summary>
    public void WriteToServer(DataTable table)
    {
        var destino = TSql.Traducir(DestinationTableName);
        var valores = string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => "@p" + c.Ordinal));
        using var lote = new NpgsqlBatch(_connection.Npgsql);
        foreach (DataRow fila in table.Rows)
        {
            // This is not SQL Server's bulk load: each row is an ordinary INSERT without a column
            // list, so the DataTable must have the table's columns in the table's order.
            var comando = new NpgsqlBatchCommand($"INSERT INTO {destino} VALUES ({valores})");
            foreach (DataColumn columna in table.Columns)
            {
                comando.Parameters.Add(new SqlParameter { ParameterName = "p" + columna.Ordinal, Value = fila[columna] }.ANpgsql());
            }
            lote.BatchCommands.Add(comando);
        }
        if (lote.BatchCommands.Count > 0)
            lote.ExecuteNonQuery();
    }

    public void Dispose() { }
}
