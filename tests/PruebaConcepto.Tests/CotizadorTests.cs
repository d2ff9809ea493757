using Bunit;
using DevExpress.Blazor;
using Infraestructura.Data;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Modelos;
using PruebaConcepto.Components.Cotizador;
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using PruebaConcepto.Pages.Cotizador;
using PruebaConcepto.Services;
using PruebaConcepto.Shared;
using Xunit;

namespace PruebaConcepto.Tests
{
    /// <summary>
    /// La cotización sobre la muestra de db/ (bash stubs/SqlServer/start.sh): CotizadorService.ProcesarPaso
    /// paso a paso con las tareas de la muestra, y las pantallas de paquetes y productos de principio a fin. Las filas
    /// llevan las marcas que WorkflowsProceso les da desde las definiciones.
    /// </summary>
    public class CotizadorTests : ProgramaContext
    {
        private static readonly GrupoInfo AgrupacionRC = new(1, "AgrupacionRC", "Agrupación RC");

        private CotizadorService Cotizador => _scope.ServiceProvider.GetRequiredService<CotizadorService>();

        private static ParametrosReglas P(string identificador, object valor, bool salida = false, Consolidacion consolidacion = Consolidacion.Ninguna, string grupo = null, string destino = null) =>
            new() { Identificador = identificador, Valor = valor, Entrada = !salida, Salida = salida, PasoActual = true, Consolidacion = consolidacion, DefinicionAgrupacion = grupo, DefinicionAgrupacionDestino = destino };

        private static object Valor(List<ParametrosReglas> fila, string identificador) => fila.Single(x => x.Identificador == identificador).Valor;

        private static ListaParametrosReglas Vehiculo(string placa, string zona, string clase, double valor) =>
            [P("Placa", placa), P("Zona", zona), P("ClasificacionCapacidadPasajeros", clase, destino: "AgrupacionRC"), P("ValorAsegurado", valor),
             P("Prima", null, true, Consolidacion.Suma, destino: "AgrupacionRC"), P("PrimaSeleccionadaTotal", null, true, Consolidacion.Suma)];

        private IRenderedComponent<ErrorHandler> _pantalla;

        private void Boton(string texto) => _pantalla.WaitForAssertion(() => _pantalla.FindAll("button").First(b => b.TextContent == texto && !b.HasAttribute("disabled")).Click());

        private void Campo(string placeholder, string valor) => _pantalla.Find($"[placeholder='{placeholder}']").Change(valor);

        /// <summary>La pantalla de paquetes con el primer paquete y su plan elegidos y el proceso iniciado.</summary>
        private IRenderedComponent<ErrorHandler> IniciarPaquete()
        {
            _pantalla = Pantalla(typeof(CotizadorPaquetes));
            _pantalla.WaitForElement("select").Change("0");
            _pantalla.WaitForElement("table select").Change("0");
            Boton("Iniciar proceso");
            return _pantalla;
        }

        [Fact]
        public void ElPasoDeDatosCalculaLaVigenciaGlobalYLeeLosVehiculosDelTomador()
        {
            var inicio = new DateTime(2025, 2, 1);
            var pedido = new ListaVariablesCotizador { DefinicionTareaIds = [1], ParametrosGlobales = [P("IdTomador", "900123456"), P("FechaInicio", inicio), P("FechaFin", null, true)] };

            var respuesta = Cotizador.ProcesarPaso(pedido, out var slip);

            Assert.Equal((ResultadoOperacion.Succeeded, false), (respuesta.ResultadoOperacion, slip));
            Assert.Equal(inicio, Valor(respuesta.ParametrosGlobales, "FechaFin"));
            Assert.Equal(["TSA123", "TSB456", "TSC789"], respuesta.ParametrosIndividuales.Select(x => (string)Valor(x, "Placa")));
            Assert.Equal(220000000d, Valor(respuesta.ParametrosIndividuales[1], "ValorAsegurado"));
        }

        /// <summary>
        /// Vehículos es condicional: su regla individual da la prima de cada vehículo y si la flota, por
        /// su valor asegurado, sigue a liquidación o termina.
        /// </summary>
        [Theory]
        [InlineData(100000000, "Liquidación")]
        [InlineData(1900000000, "Fin")]
        public void ElPasoDeVehiculosLiquidaCadaUnoLosAgrupaSumaLaPrimaTotalYEligeElPasoSiguiente(double valor, string siguiente)
        {
            var pedido = new ListaVariablesCotizador
            {
                DefinicionTareaIds = [2], EsCondicional = true, ParametrosGlobales = [P("PrimaSeleccionadaTotal", null, true)],
                ParametrosIndividuales = [Vehiculo("ABC123", "Urbana", "Hasta 19", valor), Vehiculo("XYZ987", "Rural", "Más de 19", 200000000), Vehiculo("DEF456", "Urbana", "Hasta 19", 50000000)]
            };

            var respuesta = Cotizador.ProcesarPaso(pedido, out _);

            Assert.Equal(ResultadoOperacion.Succeeded, respuesta.ResultadoOperacion);
            Assert.Equal(valor * 0.02, (double)Valor(respuesta.ParametrosIndividuales[0], "Prima"), 4);
            Assert.Equal(4400000, (double)Valor(respuesta.ParametrosIndividuales[1], "Prima"), 4);
            // Consolidación en los globales y grupo de destino por clasificación (#datosAgrupar).
            Assert.Equal(valor * 0.02 + 5400000, (double)Valor(respuesta.ParametrosGlobales, "PrimaSeleccionadaTotal"), 4);
            var agrupacion = respuesta.ParametrosGrupales[AgrupacionRC].ToDictionary(x => (string)Valor(x, "ClasificacionCapacidadPasajeros"), x => (double)Valor(x, "Prima"));
            Assert.Equal(valor * 0.02 + 1000000, agrupacion["Hasta 19"], 4);
            Assert.Equal(4400000, agrupacion["Más de 19"], 4);
            var workflow = _scope.ServiceProvider.GetRequiredService<ValvitoService>().GetDefinicionParametros("Cotización", -1, 1, [1, 2], [1, 3], [1]).Workflows[0];
            Assert.Equal(siguiente, ProcesoInfo.GetDefinicionParametroInfo(workflow, 3, true, respuesta.ResultadoCondicion).Paso);
        }

        [Fact]
        public void ElPasoDeLiquidacionRecargaLasAgrupacionesLasSumaEnLosGlobalesLeeLasTarifasYPideElSlip()
        {
            ListaParametrosReglas Fila(string clase, double prima) => [P("ClasificacionCapacidadPasajeros", clase, grupo: "AgrupacionRC"), P("Prima", prima, true, Consolidacion.Suma, "AgrupacionRC")];
            var pedido = new ListaVariablesCotizador { DefinicionTareaIds = [3, 4], ParametrosGrupales = { [AgrupacionRC] = [Fila("Hasta 19", 1000), Fila("Más de 19", 2000)] } };

            var respuesta = Cotizador.ProcesarPaso(pedido, out var slip);

            Assert.Equal((ResultadoOperacion.Succeeded, true), (respuesta.ResultadoOperacion, slip));
            Assert.Equal([1050d, 2100d], respuesta.ParametrosGrupales[AgrupacionRC].Select(x => Math.Round((double)Valor(x, "Prima"), 6)));
            Assert.Equal(3150, (double)Valor(respuesta.ParametrosGlobales, "Prima"), 6);
            var tarifas = respuesta.ParametrosGrupales.Single(x => x.Key.Identificador == "TarifasRC").Value;
            Assert.Equal([0.015, 0.02], tarifas.Select(x => (double)Valor(x, "Tasa")));
        }

        [Theory]
        [InlineData("function vigencia() { FechaFin = ; return true; }", "Syntax error, unexpected SEMICOLON")]
        [InlineData("function vigencia() { FechaFin = Inicio; return true; }", "La variable 'Inicio' no está definida.")]
        public void UnaReglaQueNoCompilaONoCorreDetieneElPasoConSuMensaje(string regla, string mensaje)
        {
            var contexto = _scope.ServiceProvider.GetRequiredService<ValvitoDbContext>();
            using var transaccion = contexto.Database.BeginTransaction();
            contexto.DefinicionRegla.Where(x => x.DefinicionReglaId == 1).ExecuteUpdate(x => x.SetProperty(r => r.Regla, regla));

            var respuesta = Cotizador.ProcesarPaso(new ListaVariablesCotizador { DefinicionTareaIds = [1], ParametrosGlobales = [P("FechaInicio", DateTime.Today)] }, out _);

            Assert.Equal((ResultadoOperacion.Failed, mensaje), (respuesta.ResultadoOperacion, respuesta.MensajeOperacion));
        }

        /// <summary>
        /// Un paquete de principio a fin en la pantalla, con los servicios del programa: la póliza, los
        /// vehículos del tomador en su grilla (uno borrado, los otros completados, uno nuevo y uno
        /// pegado), la liquidación y el slip; luego, en la pantalla de productos, RC contractual con el plan
        /// Plus, cuyas reglas dan la prima por los pasajeros de cada vehículo.
        /// </summary>
        [Fact]
        public void LasPantallasDePaquetesYProductosCotizanLaMuestraHastaElSlip()
        {
            var pantalla = IniciarPaquete();
            Campo("Nombre del tomador", "Transportes Andinos");
            Campo("NIT o cédula del tomador", "900123456");
            pantalla.Find("input[type=date]").Change("2025-02-01");
            Assert.True(pantalla.Find("button.btn-primary").HasAttribute("disabled"));
            pantalla.Find("form select").Change("0");
            Boton("Procesar datos");
            Boton("Vehículos");
            pantalla.WaitForElements("a.fa-times")[1].Click();
            for (var i = 0; i < 2; i++)
            {
                pantalla.FindAll("a.fa-pencil-alt")[i].Click();
                Campo("Clasificación por capacidad de pasajeros", "Hasta 19");
                Boton("Aceptar");
            }
            pantalla.Find("a.oi-plus").Click();
            Campo("Placa del vehículo", "XYZ987");
            Campo("Zona de circulación", "Rural");
            Campo("Clasificación por capacidad de pasajeros", "Más de 19");
            Campo("Valor asegurado del vehículo", "100000000");
            Boton("Aceptar");
            pantalla.InvokeAsync(() => pantalla.FindComponent<Components.PasteAwareComponent>().Instance.RaisePasteEvent(
                [new Dictionary<string, string> { ["text/plain"] = "PEG001\tUrbana\tMás de 19\t50000000\r\n" }]));
            pantalla.WaitForAssertion(() => Assert.Equal(4, pantalla.FindAll("a.fa-pencil-alt").Count));
            Boton("Procesar datos");
            Boton("Continuar");
            Boton("Continuar");
            var guid = pantalla.FindComponent<Components.Cotizador.WorkflowsProceso>().Instance.ProcesoInfo.Guid;
            Boton("Generar Slip");

            // 3.600.000, 3.000.000 y 1.000.000 urbanos, 2.200.000 rural; 5 % más por agrupación.
            pantalla.WaitForAssertion(() => Assert.Contains("9800000", pantalla.Markup));
            Assert.Contains("3360000", pantalla.Markup);
            // Lo que GuardarProceso escribió se lee de nuevo como lo lee ProcesosBase con UltimoProceso.
            var proceso = ProcesoInfo.Deserialize(_scope.ServiceProvider.GetRequiredService<ValvitoService>().GetRutaArchivosProcesos(guid, out _), null);
            Assert.True(proceso.ProcesoTerminado);
            Assert.Equal([9800000d], proceso.Workflows[0].ParametrosGlobales.Single(x => x.Identificador == "PrimaSeleccionadaTotal").Valores.Select(x => Math.Round((double)x, 6)));

            // RC contractual con el plan Plus (la segunda opción) en la pantalla de productos.
            pantalla = _pantalla = Pantalla(typeof(CotizadorProductos));
            pantalla.WaitForElement("select").Change("0");
            pantalla.FindAll("select")[1].Change("1");
            Boton("Iniciar proceso");
            Campo("Nombre del tomador", "Transportes Andinos");
            Campo("NIT o cédula del tomador", "900123456");
            pantalla.Find("input[type=date]").Change("2025-02-01");
            pantalla.Find("form select").Change("0");
            Boton("Procesar datos");
            Boton("Vehículos");
            foreach (var (fila, pasajeros) in new[] { (0, "15"), (1, "40"), (2, "19") })
            {
                pantalla.WaitForElements("a.fa-pencil-alt")[fila].Click();
                Campo("Número de pasajeros del vehículo", pasajeros);
                Boton("Aceptar");
            }
            Boton("Procesar datos");
            Boton("Continuar");
            Boton("Continuar");
            Boton("Generar Slip");

            // 375.000 y 475.000 urbanos hasta 19 pasajeros, 1.150.000 rural con 40; 5 % más por agrupación.
            pantalla.WaitForAssertion(() => Assert.Contains(">2000000<", pantalla.Markup));
            Assert.Contains(">892500<", pantalla.Markup);
            Assert.Contains(">1207500<", pantalla.Markup);
        }

        /// <summary>
        /// La ventana de parámetros de un paso sin procesar: sus campos habilitados, Enter no acepta con
        /// un campo requerido vacío, y tras cancelar, la misma ventana vuelta a abrir acepta.
        /// </summary>
        [Fact]
        public void LaVentanaDeParametrosHabilitaLosCamposYAceptaSoloCompletaAunTrasCancelar()
        {
            var workflow = _scope.ServiceProvider.GetRequiredService<ValvitoService>().GetDefinicionParametros("Cotización", -1, 1, [1, 2], [1, 3], [1]).Workflows[0];
            var paso = ProcesoInfo.GetDefinicionParametroInfo(workflow, 2, false, false);
            var cierres = new List<bool>();
            var ventana = Render<ControlesParametros>(p => p.Add(x => x.Paso, paso).Add(x => x.Parametros, paso.ParametrosGlobales)
                .Add(x => x.IsPopupMode, true).Add(x => x.ProcessCompleted, (_, cancelado) => cierres.Add(cancelado)));

            Assert.All(ventana.FindComponents<DxFormLayoutItem>(), x => Assert.True(x.Instance.Enabled));
            ventana.Find("div").KeyPress(new KeyboardEventArgs { Key = "Enter" });
            Assert.Empty(cierres);
            ventana.FindAll("button").Single(b => b.TextContent == "Cancelar").Click();
            ventana.Render(p => p.Add(x => x.IsPopupMode, true));
            foreach (var parametro in paso.ParametrosGlobales.GetParametrosMostrar(paso))
                parametro.Valor ??= ParametroInfoEx.GetDefaultValue(parametro.Tipo) ?? "x";
            ventana.Find("div").KeyPress(new KeyboardEventArgs { Key = "Enter" });
            Assert.Equal([true, false], cierres);
        }

        /// <summary>
        /// En la pantalla de paquetes: Enter no procesa el paso de la póliza incompleto y sí completo; en la
        /// grilla de vehículos, una fila nueva cancelada no vuelve nueva la fila editada después, y un
        /// pegado cuya segunda línea trae un tabulador final agrega sus dos filas.
        /// </summary>
        [Fact]
        public void EnterProcesaSoloElPasoCompletoYLaGrillaEditaTrasCancelarUnaFilaNuevaYPegaConTabuladorFinal()
        {
            var pantalla = IniciarPaquete();
            int Filas() => pantalla.FindAll("a.fa-pencil-alt").Count;
            var proceso = pantalla.FindComponent<WorkflowsProceso>().Instance;
            Campo("Nombre del tomador", "Transportes Andinos");
            Campo("NIT o cédula del tomador", "900123456");
            pantalla.Find("input[type=date]").Change("2025-02-01");
            pantalla.Find("form > div").KeyPress(new KeyboardEventArgs { Key = "Enter" });
            Assert.Equal((2, false), (proceso.Paso.PasoId, proceso.Paso.IsProcessed));
            pantalla.Find("form select").Change("0");
            pantalla.Find("form > div").KeyPress(new KeyboardEventArgs { Key = "Enter" });
            Assert.Equal(3, proceso.Paso.PasoId);

            Boton("Vehículos");
            pantalla.WaitForAssertion(() => Assert.Equal(3, Filas()));
            pantalla.Find("a.oi-plus").Click();
            Boton("Cancelar");
            pantalla.FindAll("a.fa-pencil-alt")[0].Click();
            Campo("Clasificación por capacidad de pasajeros", "Hasta 19");
            Boton("Aceptar");
            Assert.Equal(3, Filas());
            Assert.Equal("Hasta 19", proceso.Paso.ListaParametrosIndividuales[0]["Clasificación"]);

            pantalla.InvokeAsync(() => pantalla.FindComponent<Components.PasteAwareComponent>().Instance.RaisePasteEvent(
                [new Dictionary<string, string> { ["text/plain"] = "PEG001\tUrbana\tMás de 19\t50000000\r\nPEG002\tRural\tHasta 19\t60000000\t\r\n" }]));
            pantalla.WaitForAssertion(() => Assert.Equal(5, Filas()));
        }

        /// <summary>
        /// Un proceso con un segundo workflow (el de otro producto) que no tiene el paso de la póliza: el paso
        /// se procesa con las tareas del primero y sin error.
        /// </summary>
        [Fact]
        public void UnProcesoConOtroWorkflowSinElPasoLoProcesaConLasTareasDelPrimero()
        {
            var pantalla = IniciarPaquete();
            var proceso = pantalla.FindComponent<WorkflowsProceso>().Instance;
            proceso.ProcesoInfo.Workflows.Add(new WorkflowsInfo(2, [], [new PasoInfo(6, "Inicio", TipoPaso.Inicio) { TareaIds = [] }], [], [], [], []));
            Campo("Nombre del tomador", "Transportes Andinos");
            Campo("NIT o cédula del tomador", "900123456");
            pantalla.Find("input[type=date]").Change("2025-02-01");
            pantalla.Find("form select").Change("0");
            Boton("Procesar datos");

            Assert.Equal(3, proceso.Paso.PasoId);
            Assert.DoesNotContain("Error en el proceso", pantalla.Markup);
        }
    }
}

namespace Tarifas
{
    /// <summary>La clase que pide la regla de método de lectura de la muestra.</summary>
    public class LecturaTarifas
    {
        public IEnumerable<object> Leer() => [new { Clasificacion = "Hasta 19", Tasa = 0.015 }, new { Clasificacion = "Más de 19", Tasa = 0.02 }];
    }
}
