/*
 * Maps the reference tables for Entity Framework Core. Each DbSet names an entity whose table
 * mapping comes from attributes or from a configuration class that OnModelCreating applies.
 * spCargueArchivoAsync does not go through EF: it runs the load procedure with plain ADO.NET on
 * its own SqlConnection, opened from the context's connection string. That call neither uses nor
 * changes the context's own connection or its change tracker.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using TablasReferencia.Data.Configurations;
using TablasReferencia.Models.POCO;

namespace TablasReferencia.Data;

/// <summary>
/// Contexto de base de datos de las tablas de referencia (esquema referencia y esquema por defecto).
/// </summary>
public partial class TablasReferenciaDbContext : DbContext, ITablasReferenciaDbContextProcedures
{
    /// <summary>
    /// The options come from dependency injection; Startup registers this context with
    /// ConfigureDbContext.
    /// </summary>
    public TablasReferenciaDbContext(DbContextOptions<TablasReferenciaDbContext> options) : base(options) { }

    /// <summary>
    /// The null-forgiving initializers only silence nullable warnings; DbContext assigns every
    /// public DbSet property when the context is constructed.
    /// </summary>
    public virtual DbSet<Archivo> Archivo { get; set; } = null!;
    public virtual DbSet<Catalogo> Catalogo { get; set; } = null!;
    public virtual DbSet<ColumnaLimpieza> ColumnaLimpieza { get; set; } = null!;
    public virtual DbSet<ConfiguracionBD> ConfiguracionBD { get; set; } = null!;
    public virtual DbSet<ConfiguracionColumna> ConfiguracionColumna { get; set; } = null!;
    public virtual DbSet<DimensionEstandar> DimensionEstandar { get; set; } = null!;
    public virtual DbSet<FuenteDatos> FuenteDatos { get; set; } = null!;
    public virtual DbSet<Homologacion> Homologacion { get; set; } = null!;
    public virtual DbSet<LogCargue> LogCargue { get; set; } = null!;
    public virtual DbSet<Parametro> Parametro { get; set; } = null!;
    public virtual DbSet<Proceso> Proceso { get; set; } = null!;
    public virtual DbSet<ProcesoEstado> ProcesoEstado { get; set; } = null!;
    public virtual DbSet<ProcesoTipo> ProcesoTipo { get; set; } = null!;
    public virtual DbSet<TipoColumna> TipoColumna { get; set; } = null!;
    public virtual DbSet<TipoLimpieza> TipoLimpieza { get; set; } = null!;
    public virtual DbSet<TipoOperacion> TipoOperacion { get; set; } = null!;
    public virtual DbSet<ValorHomologacion> ValorHomologacion { get; set; } = null!;
    public virtual DbSet<VwRandom> VwRandom { get; set; } = null!;

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Archivo se mapea solo con atributos.
        modelBuilder.ApplyConfiguration(new CatalogoConfiguration());
        modelBuilder.ApplyConfiguration(new ColumnaLimpiezaConfiguration());
        modelBuilder.ApplyConfiguration(new ConfiguracionBDConfiguration());
        modelBuilder.ApplyConfiguration(new ConfiguracionColumnaConfiguration());
        modelBuilder.ApplyConfiguration(new DimensionEstandarConfiguration());
        modelBuilder.ApplyConfiguration(new FuenteDatosConfiguration());
        modelBuilder.ApplyConfiguration(new HomologacionConfiguration());
        modelBuilder.ApplyConfiguration(new LogCargueConfiguration());
        modelBuilder.ApplyConfiguration(new ParametroConfiguration());
        modelBuilder.ApplyConfiguration(new ProcesoConfiguration());
        modelBuilder.ApplyConfiguration(new ProcesoEstadoConfiguration());
        modelBuilder.ApplyConfiguration(new ProcesoTipoConfiguration());
        modelBuilder.ApplyConfiguration(new TipoColumnaConfiguration());
        modelBuilder.ApplyConfiguration(new TipoLimpiezaConfiguration());
        modelBuilder.ApplyConfiguration(new TipoOperacionConfiguration());
        modelBuilder.ApplyConfiguration(new ValorHomologacionConfiguration());
        modelBuilder.ApplyConfiguration(new VwRandomConfiguration());
        // Registers the procedure's result type as keyless and, through ToView(null), mapped to no
        // table or view, so migrations never try to create one for it.
        modelBuilder.Entity<spCargueArchivoResult>().HasNoKey().ToView(null);
    }

    /// <summary>
    /// Ejecuta referencia.spCargueArchivo en la base de datos del contexto; el procedimiento no
    /// devuelve filas y termina con código 0.
    /// </summary>
    public async Task<List<spCargueArchivoResult>> spCargueArchivoAsync(int? archivoId, long? procesoId, int? configuracionId, string nombreArchivoLog, string csv, string rutaLog, DateTime? periodoInicio, DateTime? periodoFin, bool? borrar, OutputParameter<int> returnValue = null, CancellationToken cancellationToken = default)
    {
        // A connection of its own, disposed when the method ends; Database.GetConnectionString
        // returns the string the context was configured with.
        using var conexion = new SqlConnection(Database.GetConnectionString());
        // CommandTimeout 0 lets the load run with no time limit instead of the default 30 seconds.
        using var comando = new SqlCommand("referencia.spCargueArchivo", conexion) { CommandType = CommandType.StoredProcedure, CommandTimeout = 0 };
        comando.Parameters.Add("@archivoId", SqlDbType.Int).Value = archivoId;
        comando.Parameters.Add("@procesoId", SqlDbType.BigInt).Value = procesoId;
        comando.Parameters.Add("@configuracionId", SqlDbType.Int).Value = configuracionId;
        comando.Parameters.Add("@nombreArchivoLog", SqlDbType.VarChar).Value = nombreArchivoLog;
        comando.Parameters.Add("@csv", SqlDbType.VarChar).Value = csv;
        comando.Parameters.Add("@rutaLog", SqlDbType.VarChar).Value = rutaLog;
        comando.Parameters.Add("@periodoInicio", SqlDbType.DateTime).Value = periodoInicio;
        comando.Parameters.Add("@periodoFin", SqlDbType.DateTime).Value = periodoFin;
        comando.Parameters.Add("@borrar", SqlDbType.Bit).Value = borrar;
        // The synchronous Open and ExecuteNonQuery run on a thread-pool thread. The token only
        // keeps that work from starting if it is already canceled; it does not stop a command that
        // is already running.
        await Task.Run(() =>
        {
            conexion.Open();
            comando.ExecuteNonQuery();
        }, cancellationToken);
        // Reached only after ExecuteNonQuery returns; an error raised by the procedure surfaces as
        // an exception from the await and leaves returnValue untouched.
        if (returnValue != null)
            returnValue.Value = 0;
        // An empty list rather than null, so callers can enumerate the result without a check.
        return [];
    }
}
