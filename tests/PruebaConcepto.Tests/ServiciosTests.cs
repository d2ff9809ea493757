/*
 * Tests ValvitoService and CotizadorService in a service container built here rather than through
 * the program's host. The container uses in-memory configuration, a stub web host environment and
 * both data contexts. One scope is created per test instance, so every call within a test gets the
 * same scoped services. A temporary folder serves as the uploads folder, the processes folder and
 * the content root, so files written by the services, such as the slip JSON, land there. Tests
 * that change data leave their transaction uncommitted. Dispose releases the scope and deletes the
 * folder with everything in it.
 */
using Bunit;
using Infraestructura.Data;
using Infraestructura.Extensions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.EntityFrameworkCore;
using Modelos;
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using PruebaConcepto.Pages.Cotizador;
using PruebaConcepto.Reports.Models;
using PruebaConcepto.Pages.TablasReferencia;
using PruebaConcepto.Services;
using System.Text.Json;
using TablasReferencia.Data;
using Xunit;

namespace PruebaConcepto.Tests;

/// <summary>
/// ValvitoService sobre la muestra de db/ (bash stubs/SqlServer/start.sh); la cadena de conexión
/// se puede cambiar con ConnectionStrings__DefaultConnection.
/// </summary>
public class ServiciosTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, which Dispose
    /// removes.
    /// </summary>
    private readonly string _carpeta = Directory.CreateTempSubdirectory().FullName;
    private readonly IServiceScope _scope;

    public ServiciosTests()
    {
        // Environment variables are added after the in-memory values, and a later source overrides
        // an earlier one, so they take precedence over these defaults.
        var configuracion = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:DefaultConnection"] = "Host=localhost;Database=cotizador;Username=cotizador;Password=cotizador",
                ["Uploads"] = _carpeta,
                ["Procesos"] = _carpeta
            })
            .AddEnvironmentVariables()
            .Build();
        // Only what the two services need is registered. Entorno supplies the content root
        // pointing at the temporary folder.
        var servicios = new ServiceCollection()
            .AddSingleton<IConfiguration>(configuracion)
            .AddSingleton<IWebHostEnvironment>(new Entorno { ContentRootPath = _carpeta })
            .AddLogging()
            .AddScoped<CotizadorService>()
            .AddScoped<ValvitoService>();
        servicios.ConfigureDbContext<ValvitoDbContext>(configuracion).ConfigureDbContext<TablasReferenciaDbContext>(configuracion);
        _scope = servicios.BuildServiceProvider().CreateScope();
    }

    /// <summary>
    /// Resolved from the single scope, so repeated accesses within one test return the same scoped
    /// instance.
    /// </summary>
    private ValvitoService Servicio => _scope.ServiceProvider.GetRequiredService<ValvitoService>();

    [Fact]
    public void GetDefinicionParametrosArmaElWorkflowDeLaMuestraYSusPasos()
    {
        // Assert.Single checks that exactly one workflow comes back and also returns it for the
        // step checks.
        var workflow = Assert.Single(Servicio.GetDefinicionParametros("Cotización", -1, 1, [1, 2], [1, 3], [1]).Workflows);

        Assert.Equal([1, 2, 3, 4, 5], workflow.Pasos.Select(x => x.PasoId));
        // Pasos[3] is the fourth step, PasoId 4, which carries tasks 3 and 4.
        Assert.Equal([3, 4], workflow.Pasos[3].TareaIds);
        // El proceso empieza en el paso al que lleva el inicio, con los parámetros globales.
        var paso = ProcesoInfo.GetDefinicionParametroInfo(workflow, workflow.PasoId, false, false);
        Assert.Equal(("Datos de la póliza", Alcances.Global), (paso.Paso, paso.Alcances));
        Assert.Equal(["Anual", "Semestral"], paso.ParametrosGlobales.Single(x => x.Identificador == "FormaPago").ParametroValores);
        // Each call starts from the previous result's PasoId, walking the workflow one step at a
        // time: póliza, then vehicles with individual scope, then liquidation.
        var vehiculos = ProcesoInfo.GetDefinicionParametroInfo(workflow, paso.PasoId, true, true);
        Assert.Equal(Alcances.Individual, vehiculos.Alcances);
        var liquidacion = ProcesoInfo.GetDefinicionParametroInfo(workflow, vehiculos.PasoId, true, true);
        // The liquidation step has exactly one group entry, keyed by AgrupacionRC, and nothing has
        // been captured yet.
        Assert.Equal("AgrupacionRC", Assert.Single(liquidacion.ParametrosGrupales).Key.Identificador);
        Assert.False(liquidacion.HasEntries);

        // Un producto sin paquete solo trae las tareas de su definición.
        var producto = Assert.Single(Servicio.GetDefinicionParametros("Cotización", -1, -1, [2], [3], [1]).Workflows);
        // Across all steps only task 4 is gathered, against tasks 3 and 4 on step four of the
        // first workflow.
        Assert.Equal([4], producto.Pasos.SelectMany(x => x.TareaIds));
    }

    [Fact]
    public void ElPasoSeCompletaCuandoSeCapturanSusParametrosYLoAvisa()
    {
        var workflow = Servicio.GetDefinicionParametros("Cotización", -1, 1, [1, 2], [1, 3], [1]).Workflows[0];
        var paso = ProcesoInfo.GetDefinicionParametroInfo(workflow, workflow.PasoId, false, false);
        var cambios = new List<string>();
        // Records every property name the step raises, so the test can prove that filling it
        // raised a Valor change.
        paso.PropertyChanged += (_, e) => cambios.Add(e.PropertyName);

        Assert.False(paso.IsCompleted);
        // Only editable inputs are filled; read-only and output parameters are untouched, and the
        // step must still count as completed.
        foreach (var parametro in paso.ParametrosGlobales.Where(x => x.Entrada && !x.IsReadOnly))
        {
            // When GetDefaultValue has nothing for the type, the text Valor is used so no editable
            // parameter stays empty.
            parametro.Valor = ParametroInfoEx.GetDefaultValue(parametro.Tipo) ?? "Valor";
        }

        Assert.True(paso.IsCompleted);
        Assert.Contains("Valor", cambios);
    }

    [Fact]
    public void AlMarcarElPasoProcesadoQuienEscuchaLeeElValorNuevo()
    {
        var workflow = Servicio.GetDefinicionParametros("Cotización", -1, 1, [1, 2], [1, 3], [1]).Workflows[0];
        var paso = ProcesoInfo.GetDefinicionParametroInfo(workflow, workflow.PasoId, false, false);
        bool? leido = null;
        // The handler reads IsProcessed at notification time. leido stays null if the event never
        // fires, and is false if it fires before the value changes.
        paso.PropertyChanged += (_, e) => leido = e.PropertyName == nameof(paso.IsProcessed) ? paso.IsProcessed : leido;

        paso.IsProcessed = true;

        Assert.True(leido);
    }

    [Fact]
    public void GetItemFormatoDeUnParametroNuloEsNulo()
    {
        // A null parameter must give null instead of throwing.
        Assert.Null(ParametrosHelper.GetItemFormato(null));
    }

    /// <summary>
    /// Las filas que la tarea de vehículos reagrupa en AgrupacionRC toman la definición grupal de esa
    /// agrupación (aquí, la prima de la agrupación definida en la misma tarea) y se consolidan.
    /// </summary>
    [Fact]
    public void LasFilasReagrupadasTomanLaDefinicionDeSuAgrupacionYSeConsolidan()
    {
        var contexto = _scope.ServiceProvider.GetRequiredService<ValvitoDbContext>();
        using var transaccion = contexto.Database.BeginTransaction();
        // Inside the uncommitted transaction, definition parameter 13 is moved to task 2;
        // disposing the transaction undoes it.
        contexto.DefinicionParametro.Where(x => x.DefinicionParametroId == 13).ExecuteUpdate(x => x.SetProperty(p => p.DefinicionTareaId, 2));
        // P builds a parameter flagged for the current step; outputs start with a null value and
        // Entrada false.
        ParametrosReglas P(string identificador, object valor, bool salida = false) => new() { Identificador = identificador, Valor = valor, Entrada = !salida, Salida = salida, PasoActual = true };
        // Each vehicle has three inputs (zone, passenger class and insured value) and two outputs
        // for the service to fill.
        ListaParametrosReglas Vehiculo(string clase, double valor) => [P("Zona", "Urbana"), P("ClasificacionCapacidadPasajeros", clase), P("ValorAsegurado", valor), P("Prima", null, true), P("PrimaSeleccionadaTotal", null, true)];
        var pedido = new ListaVariablesCotizador { DefinicionTareaIds = [2], ParametrosIndividuales = [Vehiculo("Hasta 19", 100000000), Vehiculo("Más de 19", 50000000)] };

        var respuesta = _scope.ServiceProvider.GetRequiredService<CotizadorService>().ProcesarPaso(pedido, out _);

        // An empty operation message means processing reported no error.
        Assert.Equal("", respuesta.MensajeOperacion);
        // The first row of the AgrupacionRC group must hold a Prima that is flagged for the
        // current step, summed on consolidation and tied back to AgrupacionRC.
        var prima = respuesta.ParametrosGrupales.Single(x => x.Key.Identificador == "AgrupacionRC").Value[0].Single(x => x.Identificador == "Prima");
        Assert.Equal((true, Consolidacion.Suma, "AgrupacionRC"), (prima.PasoActual, prima.Consolidacion, prima.DefinicionAgrupacion));
        // The global Prima is the consolidated total for both vehicles, 3000000, compared to four
        // decimal places.
        Assert.Equal(3000000, (double)respuesta.ParametrosGlobales.Single(x => x.Identificador == "Prima").Valor, 4);
    }

    /// <summary>
    /// El slip del proceso terminado: dos usos de vehículo en la misma zona, y la agrupación RC con una
    /// clase repetida antes de otra; cada clase toma la prima de su primera fila. RC extracontractual,
    /// sin vehículos, también llega a su slip.
    /// </summary>
    [Fact]
    public async Task ElSlipLlevaCadaUsoConSuZonaYCadaClaseConSuPrima()
    {
        // A separate bUnit context falls back to this test's scope, so the page shares the same
        // services and temporary folder.
        using var contexto = new BunitContext();
        contexto.Services.AddFallbackServiceProvider(_scope.ServiceProvider);
        var pagina = contexto.Render<PaginaCotizacion>();
        // Slip marks the first workflow as finished with its slip shown, hands the process to the
        // page, then reads back the JSON that appears in the temporary folder.
        async Task<SlipCotizacionReportModel> Slip(ProcesoInfo proceso)
        {
            proceso.Workflows[0].MostrarSlip = proceso.Workflows[0].ProcesoTerminado = true;
            // InvokeAsync runs Terminar on the renderer's dispatcher, where state changes to a
            // rendered component must happen.
            await pagina.InvokeAsync(() => pagina.Instance.Terminar(proceso));
            return JsonSerializer.Deserialize<SlipCotizacionReportModel>(File.ReadAllText(Path.Combine(_carpeta, "SlipCotizacion.json")));
        }
        // Builds a text identifier whose Valores hold one entry per row.
        IdentificadoresInfo Valores(string identificador, params object[] valores) => new(identificador, Modelos.Tipo.Texto, []) { Valores = [.. valores] };

        var slip = await Slip(new ProcesoInfo("Cotización", -1, -1, [1], [1], [2])
        {
            Workflows = [new WorkflowsInfo(1, [], [], [], [], [Valores("Zona", "Urbana", "Urbana"), Valores("UsoVehiculo", "Particular", "Público"), Valores("ClasificacionCapacidadPasajeros", "Hasta 19", "Más de 19")],
                new() { [new GrupoInfo(1, "AgrupacionRC", "Agrupación RC")] = [Valores("ClasificacionCapacidadPasajeros", "Hasta 19", "Hasta 19", "Más de 19"), Valores("Prima", 100d, 200d, 300d)] })]
        });

        Assert.Equal([("Urbana", "Particular"), ("Urbana", "Público")], slip.Riesgos.Select(x => (x.Zona, x.UsoVehiculo)));
        // The rows (Hasta 19, 100), (Hasta 19, 200) and (Más de 19, 300) must collapse to two
        // entries; a third entry would mean the repeated class was not merged.
        Assert.Equal([("Hasta 19", 100d), ("Más de 19", 300d)], slip.Primas.Select(x => (x.Clase, x.Prima)));
        // The product-only workflow from the service has no group rows, so its slip is still
        // written but lists no premiums.
        Assert.Empty((await Slip(Servicio.GetDefinicionParametros("Cotización", -1, -1, [2], [3], [1]))).Primas);
    }

    [Fact]
    public void GetCargueArchivosMuestraElArchivoRegistradoPendiente()
    {
        // Leaving this transaction uncommitted undoes the registered file and its process when the
        // test ends.
        using var transaccion = _scope.ServiceProvider.GetRequiredService<TablasReferenciaDbContext>().Database.BeginTransaction();
        File.WriteAllText(Path.Combine(_carpeta, "vehiculos.csv"), "IdTomador,Placa\n900123456,TSD111\n");

        // This only registers the load without executing it, so the entry stays pending at zero
        // progress.
        Servicio.CargueArchivos(1, [new ArchivoInfo("vehiculos.csv", 40)], false, out _, out var procesoIds);

        var cargue = Assert.Single(Servicio.GetCargueArchivos(), x => x.Archivo == "vehiculos.csv");
        Assert.Equal(("Vehículos de la flota", "Pendiente", ProcesoEstado.Pendiente, 0), (cargue.BaseDatos, cargue.Estado, cargue.ProcesoEstado, cargue.Progreso));
        // One process id is created for the single registered file.
        Assert.Single(procesoIds);
    }

    public void Dispose()
    {
        // The scope is released first; Delete with true then removes the folder together with the
        // CSV and slip files written into it.
        _scope.Dispose();
        Directory.Delete(_carpeta, true);
    }

    /// <summary>Una página de cotización a la que se le entrega el proceso terminado.</summary>
    private sealed class PaginaCotizacion() : ProcesosBase<PaginaCotizacion>(1, "Cotización")
    {
        /// <summary>
        /// Sets the finished process and notifies a state change; in these tests the slip file
        /// appears after this call.
        /// </summary>
        public void Terminar(ProcesoInfo proceso)
        {
            ProcesoInfo = proceso;
            NotifyStateHasChanged(this);
        }
    }

    /// <summary>
    /// Minimal web host environment: apart from the defaults set here, only ContentRootPath is
    /// supplied, and both file providers stay null.
    /// </summary>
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
