/*
 * Abstract base for quotation process pages, holding one ProcesoInfo shared by its methods.
 * GetDefinicionParametros fills it from a configured JSON file, unpacking a .gz copy when only
 * that exists, or else asks ValvitoService for the definition and saves it. NotifyStateHasChanged
 * reads ProcesoInfo, so the definition must be loaded first. When every workflow reports
 * ProcesoTerminado, GenereSlip pulls package, vehicle and group parameters through EncuentreValor
 * and EncuentreValores, builds a SlipCotizacionReportModel and writes it as JSON into the process
 * folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kernel.Helpers;
using static Kernel.Helpers.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Modelos;
using PruebaConcepto.Controllers;
using PruebaConcepto.Models;
using PruebaConcepto.Interfaces;
using PruebaConcepto.Reports.Models;
using System.Text.Json;
using System.IO;
using System.IO.Compression;
using Infraestructura;

namespace PruebaConcepto.Pages.Cotizador
{
    public abstract partial class ProcesosBase<T> : PaginaWorkflowBase<T>, INotifyUpdate where T : ComponentBase
    {
        /// <summary>
        /// NombreProceso is what the service receives when no stored process file is found.
        /// </summary>
        protected ProcesosBase(int procesoId, string nombreProceso)
        {
            ProcesoId = procesoId;
            NombreProceso = nombreProceso;
        }

        #region Propiedades

        public int ProcesoId { get; }

        public string NombreProceso { get; }

        /// <summary>
        /// Null until GetDefinicionParametros runs; NotifyStateHasChanged and GenereSlip both
        /// dereference it.
        /// </summary>
        protected ProcesoInfo ProcesoInfo { get; set; }

        protected bool Started { get; set; }
        #endregion

        #region Injected properties

        /// <summary>
        ///     Inyección del servicio de configuración
        /// </summary>
        [Inject]
        protected IConfiguration Configuration { get; set; }

        #endregion

        #region Metodos para definicion de parametros
        /// <summary>
        /// Loads ProcesoInfo and triggers a re-render; does nothing once the component is disposed.
        /// </summary>
        protected virtual void GetDefinicionParametros(int paqueteId, List<int> productoIds, List<int> planIds, List<int> workflowIds)
        {
            //Con esto garantizamos que lleguen ordenados
            if (IsDisposed)
            {
                return;
            }

            var watch = NEStopwatch.StartNew();
            // Sorting builds new lists, leaving the caller's untouched; ids [3,1,2] reach the
            // service as [1,2,3].
            productoIds = productoIds.OrderBy(x => x).ToList();
            planIds = planIds.OrderBy(x => x).ToList();
            workflowIds = workflowIds.OrderBy(x => x).ToList();

            // With no "Procesos" setting the directory is empty, and Path.Combine yields the bare
            // file name, resolved against the working directory.
            var directorioProcesos = Configuration.GetValue<string>("Procesos", "");
            var ultimoProceso = Configuration.GetValue<string>("UltimoProceso", "f324f6fb-666f-4c15-8a9c-aea100b5be2f.json");

            var archivoProceso = Path.Combine(directorioProcesos, ultimoProceso);
            // A compressed copy is used only when the plain file is absent; the check at the next
            // step then decides whether decompression produced it.
            if (!System.IO.File.Exists(archivoProceso))
            {
                var archivoProcesoGz = archivoProceso + ".gz";
                if (System.IO.File.Exists(archivoProcesoGz))
                {
                    ValvitoService.DecompressFile(archivoProcesoGz);
                }
            }

            if (System.IO.File.Exists(archivoProceso))
            {
                if (Logger.IsEnabled(LogLevel.Information))
                    Logger.LogInformation($"Deserialize de {{fileName}}", archivoProceso);
                ProcesoInfo = ProcesoInfo.Deserialize(archivoProceso, Logger);
            }
            else
            {
                var clienteId = -1;
                ProcesoInfo = ValvitoService.GetDefinicionParametros(NombreProceso, clienteId, paqueteId, productoIds, planIds, workflowIds);
                // A failed save is logged and reported, but the definition just fetched stays in
                // ProcesoInfo for this page.
                try
                {
                    ValvitoService.GuardarProceso(ProcesoInfo);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Error al guardar el proceso");
                    ErrorHandler.ProcessError(ex.Message, "Error en el proceso");
                }
            }

            // Multiplies the workflow count by the step total across all workflows; two workflows
            // with 3 and 4 steps give 2 × 7 = 14, and null Workflows gives 0.
            var totalRegistros = ProcesoInfo.Workflows?.Count * ProcesoInfo.Workflows?.Sum(x => x.Pasos.Count) ?? 0;
            if (Logger.IsEnabled(LogLevel.Information))
                Logger.LogInformation(
                    $"GetDefinicionParametros con {{totalRegistros}} pasos tomó {{watch}}",
                    totalRegistros, watch);

            StateHasChanged();
        }


        /// <summary>
        /// No data source is prepared, so MasterRecordChanged ends up doing nothing further.
        /// </summary>
        protected override void SetupData(bool initDataSource)
        {
            return;
        }

        protected override void MasterRecordChanged()
        {
            SetupData(false);
        }

        /// <summary>
        /// Callback from INotifyUpdate senders. InvokeAsync runs the render on the component's
        /// dispatcher, so callers on other threads can use it.
        /// </summary>
        public void NotifyStateHasChanged(object sender)
        {
            if (Logger.IsEnabled(LogLevel.Information))
                Logger.LogInformation("In NotifyStateHasChanged; disposed={IsDisposed}", IsDisposed);

            if (IsDisposed)
            {
                return;
            }
            // All is true for an empty workflow list, so a definition without workflows also
            // writes a slip.
            if (ProcesoInfo.Workflows.All(x => x.ProcesoTerminado))
            {
                GenereSlip();
            }

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Reads ProcesoInfo parameters into the report model and writes SlipCotizacion.json,
        /// replacing any earlier file.
        /// </summary>
        private void GenereSlip()
        {
            ValvitoService.GetRutaArchivosProcesos(ProcesoInfo.Guid, out var pathGuidProceso);

            // Dates use the long "D" pattern in Spanish (Colombia).
            var culture = CultureInfo.CreateSpecificCulture("es-CO");

            // Missing strings become "", missing dates the default DateTime, and missing numbers
            // 0.
            var tomador = EncuentreValor<string>(ProcesoInfo, TipoAlcance.PorPaquete, "Tomador") ?? "";
            var idTomador = EncuentreValor<string>(ProcesoInfo, TipoAlcance.PorPaquete, "IdTomador") ?? "";
            var fechaInicio = EncuentreValor<DateTime>(ProcesoInfo, TipoAlcance.PorPaquete, "FechaInicio").ToString("D", culture);
            var fechaFin = EncuentreValor<DateTime>(ProcesoInfo, TipoAlcance.PorPaquete, "FechaFin").ToString("D", culture);
            var formaPago = EncuentreValor<string>(ProcesoInfo, TipoAlcance.PorPaquete, "FormaPago") ?? "";
            var totalCoberturaCop = EncuentreValor<double>(ProcesoInfo, TipoAlcance.PorPaquete, "TotalCoberturaCOP");
            var primaSeleccionadaRcc = EncuentreValor<double>(ProcesoInfo, TipoAlcance.PorPaquete, "PrimaSeleccionadaRCC");
            var primaSeleccionadaTotal = EncuentreValor<double>(ProcesoInfo, TipoAlcance.PorPaquete, "PrimaSeleccionadaTotal");

            var zonas = (EncuentreValores<string>(ProcesoInfo, TipoAlcance.PorVehiculo, "Zona") ?? [])
                .Distinct()
                .ToList();

            var usoVehiculos = (EncuentreValores<string>(ProcesoInfo, TipoAlcance.PorVehiculo, "UsoVehiculo") ?? [])
                .Distinct()
                .ToList();

            var capacidadPasajero = EncuentreValores<double>(ProcesoInfo, TipoAlcance.PorVehiculo, "LimiteSeleccionadoCapaBasicaSMMLVPasajero");
            // Deductible values come only from the "VigenciasAnteriores" parameter group.
            var deducibleCapaBasicaSmmlv = EncuentreValor<double>(ProcesoInfo, TipoAlcance.PorGrupos, "DeducibleCapaBasicaSMMLV", "VigenciasAnteriores");
            var porcentajeDeducibleCapaBasica = EncuentreValor<double>(ProcesoInfo, TipoAlcance.PorGrupos, "PorcentajeDeducibleCapaBasica", "VigenciasAnteriores");

            var clasificacions = (EncuentreValores<string>(ProcesoInfo, TipoAlcance.PorVehiculo, "ClasificacionCapacidadPasajeros") ?? [])
                .Distinct()
                .ToList();


            // Joined without spaces: zones ["Norte","Sur"] give "Norte,Sur".
            var listaZonas = string.Join(",", zonas.Distinct());
            var riesgos = new List<Riesgo>();

            // Zones and uses are paired by position after Distinct; a use with no zone at its
            // index, as when the vehicles share one zone, takes the list of zones. A vehicle limit
            // that is missing becomes 0.
            for (var i = 0; i < usoVehiculos.Count; i++)
            {
                var limite = capacidadPasajero?.Count > i ? capacidadPasajero[i] : 0;
                var riesgo = new Riesgo(zonas.Count > i ? zonas[i] : listaZonas, usoVehiculos[i], limite);
                riesgos.Add(riesgo);
            }

            // A single deductible, shared by every vehicle use.
            var deducibles = new List<Deducible>
            {
                new Deducible(deducibleCapaBasicaSmmlv, porcentajeDeducibleCapaBasica)
            };

            // The RC list falls back to empty, while the RCE list stays null when absent.
            var primasRc = (EncuentreValores<double>(ProcesoInfo, TipoAlcance.PorGrupos, "Prima", "AgrupacionRC") ?? []).ToList();
            var primasRce = EncuentreValores<double>(ProcesoInfo, TipoAlcance.PorGrupos, "Prima", "AgrupacionRCE")?.ToList();
            var clasificacionRc = (EncuentreValores<string>(ProcesoInfo, TipoAlcance.PorGrupos, "ClasificacionCapacidadPasajeros", "AgrupacionRC") ?? []).ToList();

            var primaInfos = new List<PrimaInfo>();
            // Each passenger classification takes the RC and RCE premiums at the index where it
            // first appears in the RC group; the classifications are not de-duplicated, so that
            // index is the row of the premium lists. A missing RCE list gives 0.
            foreach (var clasificacion in clasificacions)
            {
                // A classification missing from the RC group gets index -1, and indexing the
                // premium list with it throws ArgumentOutOfRangeException.
                var indice = clasificacionRc.IndexOf(clasificacion);
                var primaRc = primasRc[indice];
                var primaRce = primasRce?[indice] ?? 0;
                primaInfos.Add(new PrimaInfo(clasificacion, primaRc, 0, primaRce, 0));
            }

            // Every use gets the same primaInfos and deducibles instances; two uses give two
            // PrimaExt entries, each holding all classifications.
            var primasExt = new List<PrimaExt>();
            var deduciblesUsoVehiculo = new List<DeducibleUsoVehiculo>();
            foreach (var usoVehiculo in usoVehiculos)
            {
                primasExt.Add(new PrimaExt(usoVehiculo, primaInfos));
                deduciblesUsoVehiculo.Add(new DeducibleUsoVehiculo(usoVehiculo, deducibles));
            }

            var slipCotizacionReportModel = new SlipCotizacionReportModel
            {
                FechaPropuesta = DateTime.Now.ToString("D", culture),
                Tomador = tomador,
                IdTomador = idTomador,
                FechaInicio = fechaInicio,
                FechaFin = fechaFin,
                FormaPago = formaPago,
                PrimaSeleccionadaRCC = primaSeleccionadaRcc,
                PrimaSeleccionadaTotal = primaSeleccionadaTotal,
                ListaZonas = listaZonas,
                Riesgos = riesgos,
                DeduciblesUsoVehiculo = deduciblesUsoVehiculo,
                TotalCoberturaCOP = totalCoberturaCop,
                Deducibles = deducibles,
                Primas = primaInfos,
                PrimasExt = primasExt,
            };

            var fileName = Path.Combine(pathGuidProceso, "SlipCotizacion.json");
            var json = JsonSerializer.Serialize(slipCotizacionReportModel, KernelHelper.SerializerOptions);
            System.IO.File.WriteAllText(fileName, json);
        }

        /// <summary>
        /// For each workflow, picks its parameter list for the scope; PorGrupos takes the first
        /// group whose key Identificador equals nombreGrupo.
        /// </summary>
        private static IEnumerable<ListaIdentificadoresInfo> GetIdentificadoresInfos(ProcesoInfo procesoInfo, TipoAlcance tipoAlcance, string nombreGrupo)
        {
            IEnumerable<ListaIdentificadoresInfo> identificadoresInfos = tipoAlcance switch
            {
                TipoAlcance.PorPaquete => procesoInfo.Workflows.Select(x => x.ParametrosGlobales),
                TipoAlcance.PorGrupos => procesoInfo.Workflows.Select(x => x.ParametrosGrupales.FirstOrDefault(y => y.Key.Identificador == nombreGrupo).Value),
                TipoAlcance.PorVehiculo => procesoInfo.Workflows.Select(x => x.ParametrosIndividuales),
                _ => null,
            };

            // Drops workflows that lack the list; an unknown scope leaves null here.
            identificadoresInfos = identificadoresInfos?.Where(x => x != null);

            // Returns null instead of empty so callers can chain with ?. and ??; the query is
            // lazy, so Any and the caller each re-run the selection.
            if (identificadoresInfos == null || !identificadoresInfos.Any())
            {
                return null;
            }

            return identificadoresInfos;
        }

        /// <summary>
        /// Returns the first of the values EncuentreValores finds, or default when it finds none.
        /// </summary>
        private static TValue EncuentreValor<TValue>(ProcesoInfo procesoInfo, TipoAlcance tipoAlcance, string identificador, string nombreGrupo = null) =>
            (EncuentreValores<TValue>(procesoInfo, tipoAlcance, identificador, nombreGrupo) ?? []).FirstOrDefault();

        /// <summary>
        /// Only the first entry with a matching Identificador counts, searching workflows in order;
        /// its values are cast to TValue, and any element not of that type becomes default, so a
        /// boxed int 5 read as double yields 0.
        /// </summary>
        private static List<TValue> EncuentreValores<TValue>(ProcesoInfo procesoInfo, TipoAlcance tipoAlcance, string identificador, string nombreGrupo = null)
        {

            var identificadoresInfos = GetIdentificadoresInfos(procesoInfo, tipoAlcance, nombreGrupo);
            var valores = identificadoresInfos?.SelectMany(x => x.Where(y => y.Identificador == identificador)).FirstOrDefault()?.Valores;
            if (valores == null)
            {
                return null;
            }
            var resultados = (from value in valores
                              let resultado = value is TValue valor ? valor : default
                              select resultado);

            return resultados.ToList();
        }
        #endregion
    }
}
