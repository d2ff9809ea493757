/*
 * Integration tests against the live database: each test builds its own context from
 * configuration, then either reads the seeded Vehiculos configuration or inserts rows inside a
 * transaction that is never committed, so disposal rolls them back.
 */
using Infraestructura.Extensions;
using Kernel.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TablasReferencia.Data;
using TablasReferencia.Models.POCO;
using Xunit;

namespace TablasReferencia.Tests;

/// <summary>
/// Needs the database of db/ (bash stubs/SqlServer/start.sh); the connection string comes from
/// appsettings.json or ConnectionStrings__DefaultConnection.
/// </summary>
public class TablasReferenciaDbContextTests
{
    private static TablasReferenciaDbContext Contexto()
    {
        // A new provider per call keeps contexts and change trackers separate between tests.
        var servicios = new ServiceCollection().ConfigureDbContext<TablasReferenciaDbContext>(KernelHelper.GetConfiguration(null, false, false));
        return servicios.BuildServiceProvider().GetRequiredService<TablasReferenciaDbContext>();
    }

    [Fact]
    public void LeeLaConfiguracionDeLaTablaDeMuestraConSusColumnas()
    {
        using var contexto = Contexto();

        // Single throws unless exactly one configuration belongs to Vehiculos.
        var tabla = contexto.ConfiguracionBD.Include(c => c.ConfiguracionColumna).ThenInclude(c => c.TipoColumna).AsNoTracking()
            .Single(c => c.FuenteDatos.Nombre == "Vehiculos");

        Assert.Equal("IdVehiculos", tabla.LlaveTabla);
        // Ordering by Posicion makes the comparison follow column order.
        Assert.Equal(["varchar(max)", "varchar(max)", "varchar(max)", "float", "datetime"],
            tabla.ConfiguracionColumna.OrderBy(c => c.Posicion).Select(c => c.TipoColumna.TipoSql));
    }

    [Fact]
    public void GuardaArchivoYProcesoConFechasLocales()
    {
        using var contexto = Contexto();
        using var transaccion = contexto.Database.BeginTransaction();
        var ahora = DateTime.Now;

        var archivo = new Archivo { ConfiguracionBDId = 1, Nombre = "vehiculos.csv", FechaCargue = ahora };
        contexto.Archivo.Add(archivo);
        // Saving first fills archivo.ArchivoId, which Relacion1 then references.
        contexto.SaveChanges();
        var proceso = new Proceso { ProcesoEstadoId = 1, ProcesoTipoId = 1, FechaInicio = ahora, Relacion1 = archivo.ArchivoId };
        contexto.Proceso.Add(proceso);
        contexto.SaveChanges();
        // Clearing forces the next query to read values from the database, not the tracked
        // instance.
        contexto.ChangeTracker.Clear();

        var leido = contexto.Proceso.Include(p => p.ProcesoEstado).Single(p => p.ProcesoId == proceso.ProcesoId);
        Assert.Equal("Pendiente", leido.ProcesoEstado.Nombre);
        // Compared to the second, since fractional digits may change when stored.
        Assert.Equal(ahora.ToString("yyyy-MM-dd HH:mm:ss"), leido.FechaInicio.ToString("yyyy-MM-dd HH:mm:ss"));
    }
}
