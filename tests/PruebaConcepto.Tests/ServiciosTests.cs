using Infraestructura.Data;
using Infraestructura.Extensions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.EntityFrameworkCore;
using PruebaConcepto.Models;
using PruebaConcepto.Pages.TablasReferencia;
using PruebaConcepto.Services;
using TablasReferencia.Data;
using Xunit;

namespace PruebaConcepto.Tests;

/// <summary>
/// ValvitoService sobre la muestra de db/ (bash stubs/SqlServer/start.sh); la cadena de conexión
/// se puede cambiar con ConnectionStrings__DefaultConnection.
/// </summary>
public class ServiciosTests : IDisposable
{
    private readonly string _carpeta = Directory.CreateTempSubdirectory().FullName;
    private readonly IServiceScope _scope;

    public ServiciosTests()
    {
        var configuracion = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:DefaultConnection"] = "Host=localhost;Database=cotizador;Username=cotizador;Password=cotizador",
                ["Uploads"] = _carpeta,
                ["Procesos"] = _carpeta
            })
            .AddEnvironmentVariables()
            .Build();
        var servicios = new ServiceCollection()
            .AddSingleton<IConfiguration>(configuracion)
            .AddSingleton<IWebHostEnvironment>(new Entorno { ContentRootPath = _carpeta })
            .AddLogging()
            .AddScoped<CotizadorService>()
            .AddScoped<ValvitoService>();
        servicios.ConfigureDbContext<ValvitoDbContext>(configuracion).ConfigureDbContext<TablasReferenciaDbContext>(configuracion);
        _scope = servicios.BuildServiceProvider().CreateScope();
    }

    private ValvitoService Servicio => _scope.ServiceProvider.GetRequiredService<ValvitoService>();

    [Fact]
    public void GetDefinicionParametrosArmaElWorkflowDeLaMuestraYSusPasos()
    {
        var workflow = Assert.Single(Servicio.GetDefinicionParametros("Cotización", -1, 1, [1, 2], [1, 3], [1]).Workflows);

        Assert.Equal([1, 2, 3, 4, 5], workflow.Pasos.Select(x => x.PasoId));
        Assert.Equal([3, 4], workflow.Pasos[3].TareaIds);
        // El proceso empieza en el paso al que lleva el inicio, con los parámetros globales.
        var paso = ProcesoInfo.GetDefinicionParametroInfo(workflow, workflow.PasoId, false, false);
        Assert.Equal(("Datos de la póliza", Alcances.Global), (paso.Paso, paso.Alcances));
        Assert.Equal(["Anual", "Semestral"], paso.ParametrosGlobales.Single(x => x.Identificador == "FormaPago").ParametroValores);
        var vehiculos = ProcesoInfo.GetDefinicionParametroInfo(workflow, paso.PasoId, true, true);
        Assert.Equal(Alcances.Individual, vehiculos.Alcances);
        var liquidacion = ProcesoInfo.GetDefinicionParametroInfo(workflow, vehiculos.PasoId, true, true);
        Assert.Equal("AgrupacionRC", Assert.Single(liquidacion.ParametrosGrupales).Key.Identificador);
        Assert.False(liquidacion.HasEntries);

        // Un producto sin paquete solo trae las tareas de su definición.
        var producto = Assert.Single(Servicio.GetDefinicionParametros("Cotización", -1, -1, [2], [3], [1]).Workflows);
        Assert.Equal([4], producto.Pasos.SelectMany(x => x.TareaIds));
    }

    [Fact]
    public void ElPasoSeCompletaCuandoSeCapturanSusParametrosYLoAvisa()
    {
        var workflow = Servicio.GetDefinicionParametros("Cotización", -1, 1, [1, 2], [1, 3], [1]).Workflows[0];
        var paso = ProcesoInfo.GetDefinicionParametroInfo(workflow, workflow.PasoId, false, false);
        var cambios = new List<string>();
        paso.PropertyChanged += (_, e) => cambios.Add(e.PropertyName);

        Assert.False(paso.IsCompleted);
        foreach (var parametro in paso.ParametrosGlobales.Where(x => x.Entrada && !x.IsReadOnly))
        {
            parametro.Valor = ParametroInfoEx.GetDefaultValue(parametro.Tipo) ?? "Valor";
        }

        Assert.True(paso.IsCompleted);
        Assert.Contains("Valor", cambios);
    }

    [Fact]
    public void GetCargueArchivosMuestraElArchivoRegistradoPendiente()
    {
        using var transaccion = _scope.ServiceProvider.GetRequiredService<TablasReferenciaDbContext>().Database.BeginTransaction();
        File.WriteAllText(Path.Combine(_carpeta, "vehiculos.csv"), "IdTomador,Placa\n900123456,TSD111\n");

        Servicio.CargueArchivos(1, [new ArchivoInfo("vehiculos.csv", 40)], false, out _, out var procesoIds);

        var cargue = Assert.Single(Servicio.GetCargueArchivos(), x => x.Archivo == "vehiculos.csv");
        Assert.Equal(("Vehículos de la flota", "Pendiente", ProcesoEstado.Pendiente, 0), (cargue.BaseDatos, cargue.Estado, cargue.ProcesoEstado, cargue.Progreso));
        Assert.Single(procesoIds);
    }

    public void Dispose()
    {
        _scope.Dispose();
        Directory.Delete(_carpeta, true);
    }

    private sealed class Entorno : IWebHostEnvironment
    {
        public string ContentRootPath { get; set; }
        public string WebRootPath { get; set; }
        public string ApplicationName { get; set; } = "PruebaConcepto";
        public string EnvironmentName { get; set; } = "Development";
        public IFileProvider WebRootFileProvider { get; set; }
        public IFileProvider ContentRootFileProvider { get; set; }
    }
}
