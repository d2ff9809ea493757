/*
 * Blazor page that registers and runs uploads of data files into a chosen reference table.
 * Choosing a source reloads its reference tables and preselects the first one. The upload popup
 * reports its files to OnProcessCompleted, which records them through ValvitoService and, unless
 * canceled, starts DoCargueArchivos on a separate thread. That thread reads Archivos,
 * TablaReferencia and BorrarAntiguos as they stand when it runs, then reloads the list and asks
 * for a re-render through InvokeAsync.
 */
using DevExpress.Blazor;
using Infraestructura;
using static Kernel.Helpers.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.JSInterop;
using PruebaConcepto.Components;
using PruebaConcepto.Models;
using PruebaConcepto.Services;
using System.IO.Compression;

namespace PruebaConcepto.Pages.TablasReferencia
{
    [Route("/CargueArchivos")]
    public partial class CargueArchivos : ComponentBase<CargueArchivos>
    {
        /// <summary>
        /// Bundles the ids that CargueArchivos fills through its out parameters, so they can reach
        /// the background thread through Thread.Start's single object argument.
        /// </summary>
        private class CargueArchivosParametros
        {
            public List<int> ArchivoIds;
            public List<long> ProcesoIds;
        }
        #region Injected properties

        [Inject]
        protected IWebHostEnvironment HostingEnvironment { get; set; }

        protected List<ComboInfo> Fuentes { get; set; }

        protected List<ComboInfo> TablasReferencia { get; set; }

        private ComboInfo _fuente;

        [Inject]
        public IJSRuntime JSRuntime { get; set; }
        #endregion

        #region Public properties
        /// <summary>
        /// Both a source and a reference table must be selected before loading is allowed.
        /// </summary>
        protected bool CanLoadData => Fuente != null && TablaReferencia != null;
        protected bool PopupCargarArchivosVisible { get; set; }

        protected List<CargueArchivo> CargueArchivosList { get; set; }

        protected ComboInfo Fuente
        {
            get => _fuente;
            set
            {
                // Reference inequality: assigning the same instance again does not reload the
                // tables. Assigning null does reload them, with id 0.
                if (_fuente != value)
                {
                    _fuente = value;
                    GetTablasReferencia();
                }
            }
        }
        protected ComboInfo TablaReferencia { get; set; }

        protected List<ArchivoInfo> Archivos { get; set; }
        protected List<string> Values { get; set; }
        protected bool BorrarAntiguos { get; set; }

        #endregion

        #region Overrides
        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        /// <summary>
        /// Returns early until the base component reports Initialized. A true argument only forces
        /// a re-render. Otherwise each collection is loaded only while it is still null, so later
        /// calls keep the data already shown.
        /// </summary>
        protected override void RefreshData(bool stateHasChanged)
        {
            if (!Initialized)
            {
                Logger.LogTrace("Saliendo de RefreshData porque el componente no se ha inicializado");
                return;
            }
            if (stateHasChanged)
            {
                // No me llamó el hijo; exijo que se llame a StateHasChanged (posiblemente porque cambié algún filtro en este componente)
                StateHasChanged();
                // Hago return aquí porque la carga de datos más abajo llama a StateHasChanged() y ya no necesito que se haga aquí también
                return;
            }

            // Si llegué hasta aquí es porque me llamó el componente base; no requiero hacerlo explícitamente
            if (Fuentes == null)
            {
                Fuentes = ValvitoService.GetFuentes();
            }
            if (Archivos == null)
            {
                Archivos = new List<ArchivoInfo>();
            }
            if (CargueArchivosList == null)
            {
                CargueArchivosList = ValvitoService.GetCargueArchivos();
            }
            if (Values == null)
            {
                Values = new List<string>();
            }
        }
        #endregion

        #region Data Logic

        protected void Consulta(MouseEventArgs args)
        {
            IsBussy = true;
            CargueArchivosList = ValvitoService.GetCargueArchivos();

            StateHasChanged();
        }

        protected void CargarArchivos(MouseEventArgs args)
        {
            PopupCargarArchivosVisible = true;
        }
        #endregion

        void GetTablasReferencia()
        {
            // With no source selected the service is queried with id 0.
            int fuenteId = Fuente?.Id ?? 0;
            TablasReferencia = ValvitoService.GetTablasReferencia(fuenteId);
            // Preselects the first table, or null when the service returns an empty or null list.
            TablaReferencia = TablasReferencia?.FirstOrDefault();
        }

        protected void OnProcessCompleted(IEnumerable<UploadFileInfo> files, bool canceled)
        {
            // Hides the popup and renders that change before the slower work below.
            PopupCargarArchivosVisible = false;
            StateHasChanged();

            // Replaced on every completion, so entries from an earlier batch are never
            // resubmitted, and an empty batch leaves it empty.
            Archivos = new List<ArchivoInfo>();
            if (files != null && files.Any())
            {
                Logger.LogTrace("OnProcessCompleted; Procesando archivos {files}; canceled={canceled}", files.Select(x => x.Name), canceled);

                string carpeta = Path.Combine(HostingEnvironment.ContentRootPath, "Uploads");

                foreach (var file in files)
                {
                    Logger.LogTrace("OnProcessCompleted; Procesando archivo {file}", file.Name);

                    // Names are deduplicated and the first size wins: uploads "a.csv" of 10 and 20
                    // bytes yield one entry of 10 bytes.
                    if (!Archivos.Any(x => x.Name == file.Name))
                    {
                        Archivos.Add(new ArchivoInfo(file.Name, file.Size));
                    }
                }

                // The records are inserted even when the upload was canceled, and the flag is
                // passed along so the service can record it.
                CargueArchivosParametros parametros = new();
                // Inserto los registros de archivos y procesos en estado “Pendiente”
                ValvitoService.CargueArchivos(TablaReferencia.Id, Archivos, canceled, out parametros.ArchivoIds, out parametros.ProcesoIds);

                // Only an uncanceled upload starts the actual load.
                if (!canceled)
                {
                    // Inicio la carga por demás en un hilo aparte
                    Thread thread = new Thread(DoCargueArchivos);
                    // The thread is started before the list is re-read, so the new rows should
                    // show as "Pendiente" or an early state.
                    thread.Start(parametros);
                    CargueArchivosList = ValvitoService.GetCargueArchivos();
                }
            }

            StateHasChanged();
        }

        /// <summary>
        /// Runs off the component's dispatcher. It reads TablaReferencia, Archivos and
        /// BorrarAntiguos when it runs, so changes made in the UI in the meantime reach this call.
        /// </summary>
        private void DoCargueArchivos(object obj)
        {
            CargueArchivosParametros parametros = obj as CargueArchivosParametros;
            if (parametros != null)
            {
                // The elapsed time is logged once the load returns.
                NEStopwatch watch = NEStopwatch.StartNew();
                Logger.LogInformation("Antes de ValvitoService.EjecuteCargueArchivos");

                ValvitoService.EjecuteCargueArchivos(TablaReferencia.Id, Archivos, BorrarAntiguos, parametros.ArchivoIds, parametros.ProcesoIds);

                Logger.LogInformation("Después de ValvitoService.EjecuteCargueArchivos; el proceso tomó {watch}", watch);
                CargueArchivosList = ValvitoService.GetCargueArchivos();
                // InvokeAsync moves the re-render onto the component's dispatcher, because this
                // method runs on its own thread.
                InvokeAsync(StateHasChanged);
            }
        }

        private static string GetProcesoEstadoColor(CargueArchivo cargueArchivo)
        {
            // Completado and CompletadoConErrores share a color. Any other state yields an empty
            // string, which leaves the color unset in the style.
            return cargueArchivo.ProcesoEstado switch
            {
                ProcesoEstado.Pendiente => "darkorange",
                ProcesoEstado.Completado or ProcesoEstado.CompletadoConErrores => "darkgreen",
                ProcesoEstado.Error => "red",
                ProcesoEstado.Cancelado => "orangered",
                _ => "",
            };
        }
    }
}
