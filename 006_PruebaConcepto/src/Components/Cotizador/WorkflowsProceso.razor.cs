/*
 * Drives one workflow of a quoting process as a Blazor component. It shows the current step, and
 * optionally a results step, inside DevExpress tab pages. When a step is submitted through
 * OnVerifyParameters, it copies the step's values into the workflow identifiers and builds rule
 * parameters with ActualizarValoresParaReglas. It sends those to CotizadorService, writes the
 * returned values back with ActualizarValoresPaso, and then moves on to the step ProcesoInfo
 * returns. Processing runs inline, on a BackgroundWorker or on a thread, depending on
 * configuration. Background paths re-render and save through InvokeAsync(UpdateStatus), and Paso,
 * Toggle, MostrarResultados and IsBussy are the state shared between processing and rendering.
 */
using DevExpress.Blazor;
using Kernel.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Modelos;
using PruebaConcepto.Models;
using PruebaConcepto.Interfaces;
using PruebaConcepto.Pages;
using PruebaConcepto.Services;
using PruebaConcepto.Shared;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace PruebaConcepto.Components.Cotizador
{
    /// <summary>
    /// Proceso controla el flujo de trabajo de pasos en un proceso
    /// <para>Usa las clases <see cref="WorkflowsInfo"/> y <see cref="PasoInfo"/></para>
    /// </summary>
    public class WorkflowsProceso : ComponentBase, IDisposable, IReglasHandler
    {
        /// <summary>
        /// Backing field for ActiveTabIndex. 0 is the results tab, and 1 and 2 are the two copies
        /// of the current step tab.
        /// </summary>
        private int _activeTabIndex;
        /// <summary>
        /// Set once by Dispose(bool). Rendering, property-change re-renders and UpdateStatus all
        /// check it.
        /// </summary>
        private bool _isDisposed = false;

        #region Parameters 
        [Parameter]
        public WorkflowsInfo WorkflowsInfo { get; set; }

        [Parameter]
        public INotifyUpdate Owner { get; set; }

        [CascadingParameter]
        public Shared.ErrorHandler ErrorHandler { get; set; }

        [CascadingParameter]
        public ProcesoInfo ProcesoInfo { get; set; }
        #endregion Parameters

        /// <summary>
        /// Hands this component to the child Parametros components as the handler that receives
        /// their step submissions.
        /// </summary>
        public IReglasHandler ReglasHandler { get { return this; } }
        #region Inject  

        [Inject] private CotizadorService CotizadorService { get; set; }
        [Inject] protected ValvitoService ValvitoService { get; set; }
        [Inject] protected ILogger<WorkflowsProceso> Logger { get; set; }
        [Inject] protected IConfiguration Configuration { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Número total de pasos en el tag de pasos
        /// </summary>
        public int TotalPasos => WorkflowsInfo?.Pasos?.Count ?? 0;


        /// <summary>
        /// Makes the results tab (index 0) visible. It is set when a step with a PasoResultadosId
        /// is restored, or when processing reaches an end step or a step with entries.
        /// </summary>
        public bool MostrarResultados { get; set; } = false;
        /// <summary>
        /// Step shown in the results tab. It is the originally submitted step, kept after
        /// processing advanced to a later one.
        /// </summary>
        public DefinicionParametroInfoEx PasoResultados { get; set; }
        /// <summary>
        /// Current step. ConfigurarPaso returns null when there is nothing to show, and rendering
        /// then shows the "no data" card.
        /// </summary>
        public DefinicionParametroInfoEx Paso { get; set; }
        public bool IsDisposed => _isDisposed;

        #endregion Public Properties

        #region Protected

        /// <summary>
        /// Selects which of the two step tab copies is visible: tab 1 when true, tab 2 when false.
        /// DoVerifyParameters flips it each time it moves to a new step.
        /// </summary>
        protected bool Toggle { get; set; }
        /// <summary>
        /// Set when an end step is submitted; the same flag is also stored on WorkflowsInfo so it
        /// is persisted with the process.
        /// </summary>
        public bool ProcesoTerminado { get; set; }

        protected bool ShowError { get; set; }

        protected string ErrorMessage { get; set; }
        /// <summary>
        /// While true, the busy popup is shown and OnPropertyChanged stops re-rendering, so
        /// property changes from processing don't each trigger a render.
        /// </summary>
        protected bool IsBussy { get; set; }

        // Property for DxFormLayoutTabPages ActiveTabIndex
        protected int ActiveTabIndex
        {
            get { return _activeTabIndex; }
            // Logs only real changes. The DevExpress tab pages write this value back through
            // ActiveTabIndexChanged when the user clicks a tab.
            set
            {
                if (_activeTabIndex != value)
                {
                    Logger.LogInformation("WorkflowsProceso.ActiveTabIndex changed; oldValue={OldValue}; newValue={NewValue}", _activeTabIndex, value);
                    _activeTabIndex = value;
                }
            }
        }
        #endregion Protected

        #region Component Events

        /// <summary>
        /// Builds the current step from the bound WorkflowsInfo. Toggle is still false at this
        /// point, so the expression selects tab 2, the copy that is visible while Toggle is false.
        /// </summary>
        protected override void OnInitialized()
        {
            Logger.LogInformation("In WorkflowsProceso.OnInitialized");
            base.OnInitialized();
            Paso = ConfigurarPaso(WorkflowsInfo);
            ActiveTabIndex = Toggle ? 1 : 2;
        }

        /// <summary>
        /// Loads the step for WorkflowsInfo.PasoId from ProcesoInfo and returns null if it is
        /// missing or is a start step. Otherwise it subscribes to the step's changes and enables
        /// it. If a results step id was stored earlier, it restores that step as the visible,
        /// already processed results page.
        /// </summary>
        public DefinicionParametroInfoEx ConfigurarPaso(WorkflowsInfo workflowsInfo)
        {
            // The step is looked up with the workflowsInfo argument, but the step id comes from
            // the WorkflowsInfo property. The single caller passes the property itself.
            var paso = ProcesoInfo.GetDefinicionParametroInfo(workflowsInfo!, WorkflowsInfo!.PasoId, false, false, false, false);

            if (paso is null || paso.TipoPaso == TipoPaso.Inicio)
                return null;

            // Changes to the step's properties re-render this component through OnPropertyChanged.
            paso.PropertyChanged += OnPropertyChanged;
            paso.IsEnabled = true;
            // Zero means no results step was recorded for this workflow.
            if (WorkflowsInfo.PasoResultadosId != 0)
            {
                PasoResultados = ProcesoInfo.GetDefinicionParametroInfo(workflowsInfo!, WorkflowsInfo!.PasoResultadosId, false, false, false, false);
                MostrarResultados = true;
                PasoResultados.IsProcessed = true;
            }
            
            return paso;
        }


        /// <summary>
        /// Re-renders when a subscribed step changes. InvokeAsync moves the render onto the
        /// renderer's context, because changes can be raised from a worker thread. Nothing is
        /// rendered after dispose or while processing is busy.
        /// </summary>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Logger.LogTrace("In WorkflowsProceso.OnPropertyChanged; sender={sender}; IsDisposed={IsDisposed}; property={e}; IsBussy={IsBussy}",
                sender, IsDisposed, e.PropertyName, IsBussy);

            if (IsDisposed || IsBussy)
                return;

            InvokeAsync(StateHasChanged);
        }

        #endregion Component Events

        #region Render

        /// <summary>
        /// Renders the step layout only when WorkflowsInfo is set and the component is not
        /// disposed. The error popup and the busy popup are always rendered. Sequence numbers are
        /// fixed literals, so the renderer can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (WorkflowsInfo != null && !IsDisposed)
            {
                builder.OpenComponent<DxFormLayout>(0);
                builder.AddAttribute(1, "CaptionPosition", CaptionPosition.Horizontal);
                builder.AddAttribute(2, "CssClass", "w-100");
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(layout =>
                {
                    layout.OpenComponent<DxFormLayoutTabPages>(4);
                    layout.AddAttribute(5, "BeginRow", true);
                    layout.AddAttribute(6, "ActiveTabIndex", ActiveTabIndex);
                    // Keeps ActiveTabIndex in sync when the user switches tabs.
                    layout.AddAttribute(7, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, value => ActiveTabIndex = value));
                    layout.AddAttribute(8, "ChildContent", (RenderFragment)(tabs =>
                    {
                        // With no current step, no tabs are built and the information card is
                        // shown instead.
                        if (Paso != null)
                        {
                            tabs.OpenComponent<DxFormLayoutTabPage>(9);
                            // Results tab, always tab index 0. It is hidden unless
                            // MostrarResultados is set, and its caption comes from the results
                            // step, so it is null when there is none.
                            tabs.AddAttribute(10, "Caption", PasoResultados?.Paso);
                            tabs.AddAttribute(11, "Visible", MostrarResultados);
                            tabs.AddAttribute(12, "ChildContent", (RenderFragment)(page =>
                            {
                                page.OpenComponent<DxFormLayoutItem>(13);
                                page.AddAttribute(14, "ColSpanSm", 12);
                                page.AddAttribute(15, "Template", (RenderFragment<object>)(context => item =>
                                {
                                    item.OpenComponent<Parametros>(16);
                                    item.AddAttribute(17, "Paso", PasoResultados);
                                    item.AddAttribute(18, "ReglasHandler", this);
                                    item.CloseComponent();
                                }));
                                page.CloseComponent();
                            }));
                            tabs.CloseComponent();

                            // Renders the current step twice, as tabs 1 and 2, with exactly one
                            // visible. Example: with Toggle false, indice 0 is hidden and indice 1
                            // is visible, so index 2 is the tab to select.
                            for (int indice = 0; indice < 2; indice++)
                            {
                                tabs.OpenComponent<DxFormLayoutTabPage>(19);
                                tabs.AddAttribute(20, "Caption", Paso.Paso);
                                tabs.AddAttribute(21, "Visible", indice == 0 ? Toggle : !Toggle);
                                tabs.AddAttribute(22, "ChildContent", (RenderFragment)(page =>
                                {
                                    page.OpenComponent<DxFormLayoutItem>(23);
                                    page.AddAttribute(24, "ColSpanSm", 12);
                                    page.AddAttribute(25, "Template", (RenderFragment<object>)(context => item =>
                                    {
                                        item.OpenComponent<Parametros>(26);
                                        item.AddAttribute(27, "Paso", Paso);
                                        item.AddAttribute(28, "ReglasHandler", this);
                                        item.CloseComponent();
                                    }));
                                    page.CloseComponent();
                                }));
                                tabs.CloseComponent();
                            }
                        }
                        else
                        {
                            tabs.AddMarkupContent(29, "<div class=\"card\"><div class=\"card-header\">Información</div>\r\n                    <div class=\"card-body\"><div style=\"text-align: center\">Sin datos para mostrar.</div></div></div>");
                        }
                    }));
                    layout.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Error popup bound to ErrorMessage and ShowError. Closing it writes ShowError back.
            builder.OpenComponent<DxPopup>(30);
            builder.AddAttribute(31, "HeaderText", "Error en el proceso");
            builder.AddAttribute(32, "HeaderCssClass", "ErrorMessage");
            builder.AddAttribute(33, "BodyCssClass", "ErrorMessageBody");
            builder.AddAttribute(34, "CloseOnOutsideClick", false);
            builder.AddAttribute(35, "Width", "40%");
            builder.AddAttribute(36, "Height", "auto");
            builder.AddAttribute(37, "BodyText", ErrorMessage);
            builder.AddAttribute(38, "Visible", ShowError);
            builder.AddAttribute(39, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowError = value));
            builder.CloseComponent();
            builder.AddMarkupContent(40, "\r\n\r\n");
            // Busy popup without header, escape or outside-click close. It stays open while
            // IsBussy is true.
            builder.OpenComponent<DxPopup>(41);
            builder.AddAttribute(42, "ShowHeader", false);
            builder.AddAttribute(43, "CloseOnOutsideClick", false);
            builder.AddAttribute(44, "CloseOnEscape", false);
            builder.AddAttribute(45, "Width", "auto");
            builder.AddAttribute(46, "BodyText", "Procesando la información. Un momento, por favor...");
            builder.AddAttribute(47, "Visible", IsBussy);
            builder.AddAttribute(48, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsBussy = value));
            builder.CloseComponent();
        }

        #endregion Render

        #region IDisposable
        public void ReleaseResources()
        {
        }

        #endregion IDisposable

        #region Protected Methods

        /// <summary>
        /// Entry point when a Parametros child submits a step. It returns early for an already
        /// processed step while results are shown. It only stores values for an end step or a
        /// values-only update. In all other cases it starts full processing inline, on a
        /// BackgroundWorker or on a thread.
        /// </summary>
        public DefinicionParametroInfoEx OnVerifyParameters([DisallowNull] DefinicionParametroInfoEx paso, bool onlyUpdateValues)
        {
            if(paso == null)
            {
                return null;
            }

            IsBussy = false;

            // A processed step whose results are already displayed is not sent again; the visible
            // step tab is reselected and the component re-rendered.
            if (paso.IsProcessed && MostrarResultados)
            {
                ActiveTabIndex = Toggle ? 1 : 2;
                InvokeAsync(StateHasChanged);
                return paso;
            }

            // End steps and value-only updates skip the quoting engine. The step's values are
            // pushed into every workflow and saved through UpdateStatus.
            if (paso.TipoPaso == TipoPaso.Fin || onlyUpdateValues)
            {
                if (paso.TipoPaso == TipoPaso.Fin)
                {
                    ProcesoTerminado = true;
                    WorkflowsInfo.ProcesoTerminado = true;
                    paso.IsProcessed = true;

                    var ruta = ValvitoService.GetRutaArchivosProcesos(ProcesoInfo.Guid, out string url);

                    if (File.Exists(ruta))
                    {
                    }
                }
                else
                {
                    // For a value-only update, WorkflowsInfo.PasoId is reset to the id of the
                    // displayed step.
                    WorkflowsInfo.PasoId = Paso.PasoId;
                }



                // The returned rule list is not used here; the call is made for its side effect of
                // copying the step's values into each workflow's identifiers.
                ActualizarValoresParaReglas(paso, true, ProcesoInfo.Workflows);

                UpdateStatus();
                return paso;
            }

            // The busy flag is set before processing, and UpdateStatus is queued so the busy popup
            // can render.
            IsBussy = true;
            paso.IsBussy = IsBussy;

            InvokeAsync(UpdateStatus);
            Task.Yield();
            Task.Delay(1);
            // UseThread defaults to false, so processing runs on the calling thread unless
            // configuration enables it. With threading on, UseBackgroundWorker defaults to true.
            var useThread = Configuration.GetValue("UseThread", false);

            if (useThread)
            {
                if (Configuration.GetValue("UseBackgroundWorker", true))
                {
                    // The worker path passes updateStatus false to DoVerifyParameters.
                    // Re-rendering and saving come from the ProgressChanged handler instead.
                    var worker = new BackgroundWorker();
                    worker.DoWork += OnDoWork;
                    worker.ProgressChanged += OnProgressChanged;
                    worker.WorkerReportsProgress = true;

                    worker.RunWorkerAsync(paso);
                }
                else
                {
                    // The plain thread path lets DoVerifyParameters queue UpdateStatus itself.
                    System.Threading.Thread thread = new System.Threading.Thread(this.DoVerifyParametersThread);
                    thread.Start(paso);
                }
            }
            else
            {
                // Inline path. The step is processed and the process saved here as well, and a
                // save failure is logged and reported without being rethrown.
                DoVerifyParameters(paso, true, out bool mostrarSlip);
                // The slip flag only ever accumulates; a step that doesn't ask for a slip leaves
                // an earlier request in place.
                WorkflowsInfo.MostrarSlip |= mostrarSlip;
                try
                {
                    ValvitoService.GuardarProceso(ProcesoInfo);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Exception in OnVerifyParameters");
                    ErrorHandler.ProcessError(ex.Message, "Error en el proceso");
                }

            }

            Logger.LogInformation("Saliendo de OnVerifyParameters");
            return paso;
        }

        /// <summary>
        /// BackgroundWorker body: processes the step passed to RunWorkerAsync and then reports 100
        /// so OnProgressChanged re-renders and saves.
        /// </summary>
        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            DoVerifyParameters(e.Argument as DefinicionParametroInfoEx, false, out bool mostrarSlip);
            WorkflowsInfo.MostrarSlip |= mostrarSlip;
            if(sender is BackgroundWorker worker)
            {
                worker.ReportProgress(100);
            }
        }

        /// <summary>
        /// Runs UpdateStatus on the renderer's context through InvokeAsync.
        /// </summary>
        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            InvokeAsync(UpdateStatus);
        }

        /// <summary>
        /// Thread entry point. The argument arrives as object, and anything other than a step is
        /// ignored.
        /// </summary>
        protected void DoVerifyParametersThread(object obj)
        {
            var paso = obj as DefinicionParametroInfoEx;
            if(paso is null)
            {
                return;
            }
            DoVerifyParameters(paso, true, out bool mostrarSlip);
            WorkflowsInfo.MostrarSlip |= mostrarSlip;
        }

        /// <summary>
        /// Processes a step through the quoting engine, and can go on through steps that follow.
        /// Success marks the step processed, stores the condition result and new values, fetches
        /// the next step and updates Paso, Toggle, MostrarResultados and ActiveTabIndex. A null or
        /// failed answer, or an exception, marks the step unprocessed and reports the error.
        /// </summary>
        protected void DoVerifyParameters(DefinicionParametroInfoEx paso, bool updateStatus, out bool mostrarSlip)
        {
            mostrarSlip = false;
            if (paso is null)
            {
                return;
            }

            // Keeps the submitted step so it can become the results page once processing reaches a
            // step with entries or an end step.
            var pasoOriginal = paso;
            bool firstTime = true;
            bool cambioDePaso = false;
            // An already processed step is not sent to CotizadorService on the first pass; only
            // its stored values are rebuilt. From the second pass onward the engine is always
            // called.
            bool isCotizadorEnabled = !paso.IsProcessed;

            IsBussy = true;
            ErrorMessage = "";
            ShowError = false;
            // The loop runs until a step answers OK without a step change, or the engine reports an
            // error or an exception is thrown; both errors go to the ErrorHandler.
            while (true)
            {
                paso.IsBussy = true;
                try
                {
                    // Uses the displayed step's id (the Paso property), not the id of the local
                    // step being processed.
                    WorkflowsInfo.PasoId = Paso.PasoId;
                    var timer = Kernel.Helpers.Helpers.NEStopwatch.StartNew();

                    // The step's values are copied into the workflows only on the first pass, and
                    // later passes only rebuild the rule lists from the workflows.
                    var respuesta = ActualizarValoresParaReglas(paso, firstTime, ProcesoInfo.Workflows);
                    // The request is pre-marked as succeeded and carries the last stored condition
                    // result. When the engine is skipped, that request itself is treated as a
                    // successful answer.
                    respuesta.ResultadoOperacion = ResultadoOperacion.Succeeded;
                    respuesta.ResultadoCondicion = WorkflowsInfo.ResultadoCondicion;

                    var nuevaRespuesta = respuesta;
                    firstTime = false;
                    if (isCotizadorEnabled)
                        nuevaRespuesta = CotizadorService.ProcesarPaso(respuesta, out mostrarSlip);

                    // A null answer is logged as such and reported as an error below.
                    var tareas = String.Join(',', nuevaRespuesta?.DefinicionTareaIds.Select(x => x.ToString()) ?? []);
                    Logger.LogInformation("CotizadorService.ProcesarPaso con PasoId={PasoId}, tareas={Tareas} y respuesta={Respuesta} tomó {Watch} Condicion={Condicion}",
                        paso.PasoId, tareas, nuevaRespuesta?.ResultadoCondicion, timer, nuevaRespuesta?.ResultadoCondicion);

                    // A null answer, or one whose ResultadoOperacion is not Succeeded, falls
                    // through to the error report below.
                    if (nuevaRespuesta != null && nuevaRespuesta.ResultadoOperacion == ResultadoOperacion.Succeeded)
                    {
                        paso.IsProcessed = true;
                        WorkflowsInfo.ResultadoCondicion = nuevaRespuesta.ResultadoCondicion;
                        WorkflowsInfo.PasoProcesadoId = paso.PasoId;
                        WorkflowsInfo.UltimaActualizacion = DateTime.Now;
                        if (isCotizadorEnabled)
                        { 
                            // Actualiza los valores después de la ejecución del cotizador para que los parámetros tengan sus valores actualizados
                            ActualizarValoresPaso(paso, nuevaRespuesta);
                        }

                        // Any step reached after this point is always sent to the engine.
                        isCotizadorEnabled = true;
                        if (!cambioDePaso)
                            paso = ProcesoInfo.GetDefinicionParametroInfo(WorkflowsInfo, paso.PasoId, true, nuevaRespuesta.ResultadoCondicion, true, true);
                        else
                            break;

                        // An invisible step is processed right away on the next pass and never
                        // becomes Paso.
                        if (!paso.IsVisible)
                        {
                            continue;
                        }

                        // An end step or a step with entries stops here, and the submitted step
                        // becomes the results page. Its id is stored so ConfigurarPaso can restore
                        // it later.
                        if (paso.TipoPaso == TipoPaso.Fin || paso.HasEntries)
                        {
                            pasoOriginal.IsBussy = false;

                            MostrarResultados = true;
                            PasoResultados = pasoOriginal;
                            WorkflowsInfo.PasoResultadosId = pasoOriginal.PasoId;
                        }
                        else
                        {
                            MostrarResultados = false;
                            // A step without entries is processed automatically on the next pass,
                            // and the loop stops after that pass succeeds. For example, A
                            // submitted goes to B without entries, B is processed, and then the
                            // loop breaks, leaving B displayed.
                            cambioDePaso = !cambioDePaso;
                        }

                        Paso = paso;
                        Toggle = !Toggle;

                        // Example: Toggle was false and is now true with no results shown, so tab
                        // 1, the copy visible while Toggle is true, is selected.
                        ActiveTabIndex = MostrarResultados ? 0 : (Toggle ? 1 : 2);

                        if (cambioDePaso)
                        {
                            continue;
                        }

                        break;
                    }

                    // Reached only for a null or failed answer, since every success path leaves
                    // the loop through continue or break.
                    Logger.LogError("Error en CotizadorService.ProcesarPaso. {msg}", nuevaRespuesta?.MensajeOperacion);

                    paso.IsProcessed = false;
                    ErrorMessage = nuevaRespuesta?.MensajeOperacion;

                    ErrorHandler.ProcessError(ErrorMessage, "Error en el proceso");
                    break;

                }
                catch (Exception ex)
                {
                    // An exception would recur on a retry of the same step, so it is reported like
                    // an error answer and the step can be submitted again.
                    Logger.LogError(ex, "Error en DoVerifyParameters");
                    // Marking the step unprocessed means the next submission sends it to the
                    // engine again.
                    paso.IsProcessed = false;
                    ErrorMessage = ex.Message;
                    ErrorHandler.ProcessError(ErrorMessage, "Error en el proceso");
                    break;
                }
                finally
                {
                    // Clears the busy flag of whichever step the pass worked on, even when an
                    // exception was thrown.
                    paso.IsBussy = false;
                }
            }

            // Processing is over, so the busy popup and the re-renders from OnPropertyChanged come
            // back.
            IsBussy = false;

            if (updateStatus)
                InvokeAsync(UpdateStatus);

            Logger.LogInformation("Saliendo de DoVerifyParameters");
        }

        /// <summary>
        /// Re-renders and saves the process. It must run on the renderer's context, so background
        /// callers go through InvokeAsync. Exceptions, a failed save among them, are logged and
        /// shown through the ErrorHandler, never rethrown.
        /// </summary>
        private void UpdateStatus()
        {
            try
            {
                if (!IsDisposed)
                {
                    Owner?.NotifyStateHasChanged(this);
                    StateHasChanged();

                    ValvitoService.GuardarProceso(ProcesoInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Exception in UpdateStatus");
                ErrorHandler.ProcessError(ex.Message, "Error en el proceso");
            }
        }

        /// <summary>
        /// Writes the engine's updated values back into the workflows and the step. Global updates
        /// go in one batch. Individual updates go row by row, the first row replacing old values
        /// and later rows appending. Each group containing an updated parameter starts its own
        /// replace-then-append sequence.
        /// </summary>
        private void ActualizarValoresPaso(DefinicionParametroInfoEx paso, ListaVariablesCotizador respuesta)
        {
            // Also flags the matching step entry in WorkflowsInfo.Pasos as processed, if one
            // exists.
            var pasoInfo = WorkflowsInfo.Pasos.FirstOrDefault(x => x.PasoId == paso.PasoId);
            if (pasoInfo is not null)
            {
                pasoInfo.IsProcessed = true;
            }

            // Ajusta los valores para las variables globales
            ActualizarValoresDesdeReglas(
                respuesta.ParametrosGlobales.Where(x => x.Actualizado),
                TipoAlcance.Global,
                null,
                true,
                paso,
                respuesta.ResultadoCondicion);


            // Ajusta los valores para las variables individuales
            var firstTime = true;
            // Each row is filtered to its updated parameters. A row with none still clears stored
            // values if it is the first row.
            foreach (var parametroRegla in respuesta.ParametrosIndividuales.Select(x => x.Where(y => y.Actualizado)))
            {
                ActualizarValoresDesdeReglas(parametroRegla, TipoAlcance.Individual, null, firstTime, paso, respuesta.ResultadoCondicion);
                firstTime = false;
            }

            // Ajusta los valores para las variables grupales
            var resultados = respuesta.ParametrosGrupales.Where(g => g.Value.Exists(l => l.Exists(p => p.Actualizado)));
            foreach (var resultado in resultados)
            {
                firstTime = true;
                foreach (var parametroRegla in resultado.Value.Select(x => x.Where(y => y.Actualizado)))
                {
                    ActualizarValoresDesdeReglas(parametroRegla, TipoAlcance.Grupal, resultado.Key, firstTime, paso, respuesta.ResultadoCondicion);
                    firstTime = false;
                }
            }
        }

        /// <summary>
        /// Carga los datos obtenidos de la base de datos en la estructura que espera el cotizador
        /// </summary>
        /// <param name="paso">Es el paso</param>
        /// <param name="actualizarValoresParametros">
        /// flag para indicar si se deben actualizar los valores que vienen desde el paso comparandolos con el WorkflowsInfo
        /// </param>
        /// <returns>Una instancia de la clase <see cref="ListaVariablesCotizador"/></returns>
        private static ListaVariablesCotizador ActualizarValoresParaReglas(DefinicionParametroInfoEx paso, bool actualizarValoresParametros, 
            List<WorkflowsInfo> workflows)
        {
            // Collects the step's task ids from every workflow.
            List<int> tareaIds = new List<int>();
            // Builds the request sent to the quoting engine, flagged conditional for conditional
            // steps.
            var respuesta = new ListaVariablesCotizador() { EsCondicional = paso.TipoPaso == TipoPaso.Condicional };
            
                
            // Actualiza los valores en el paso desde la información obtenida de la base de datos
            foreach(var workflowsInfo in workflows)
            { 
                // The step's current values replace the stored identifier values before the rule
                // lists are built from them.
                if (actualizarValoresParametros)
                { 
                    ActualizarValoresParametros(paso.ParametrosGlobales, workflowsInfo.ParametrosGlobales);
                    ActualizarValoresParametros(paso.ListaParametrosIndividuales, paso.ParametrosIndividuales, workflowsInfo.ParametrosIndividuales);
                        
                    foreach (var grupo in paso.ParametrosGrupales)
                    {
                        // A workflow with no entry for a group the step defines is skipped.
                        if (paso.ListaParametrosGrupales.TryGetValue(grupo.Key, out var listaParametros)
                            && workflowsInfo.ParametrosGrupales.TryGetValue(grupo.Key, out var identificadoresInfos))
                        {
                            ActualizarValoresParametros(listaParametros, grupo.Value, identificadoresInfos);
                        }
                    }
                }

                // Globals are appended into one shared rule list, while individual values get one
                // list per row.
                CrearParametrosReglas(workflowsInfo.ParametrosGlobales, respuesta.ParametrosGlobales, paso.PasoId, null);
                CrearParametrosReglas(workflowsInfo.ParametrosIndividuales, null, paso.PasoId, respuesta.ParametrosIndividuales);

                // Each group gets one rule list per row. TryAdd keeps the first workflow's lists
                // when several workflows have the same group, and groups that produce no rows are
                // skipped.
                foreach (var grupo in workflowsInfo.ParametrosGrupales)
                {
                    var listaParametrosReglasList = new List<ListaParametrosReglas>();
                    CrearParametrosReglas(grupo.Value, null, paso.PasoId, listaParametrosReglasList);
                    if (listaParametrosReglasList.Count > 0)
                    {
                        respuesta.ParametrosGrupales.TryAdd(grupo.Key, listaParametrosReglasList);
                    }
                }

                // The task ids of the step are gathered from every workflow that has it.
                tareaIds.AddRange(workflowsInfo.Pasos.FirstOrDefault(x => x.PasoId == paso.PasoId)?.TareaIds ?? []);
            }
            // Example: workflows listing tasks [3, 1] and [1, 2] for this step give [1, 2, 3].
            respuesta.DefinicionTareaIds = tareaIds.Distinct().OrderBy(x=>x).ToList();
            return respuesta;
        }

        /// <summary>
        /// Stores each returned value into the matching identifier of every workflow, parsing it to
        /// its declared type first. The first value stored for an identifier is also copied into
        /// the step parameter, so the engine sees it. With firstTime, old values are cleared before
        /// appending.
        /// </summary>
        private void ActualizarValoresDesdeReglas(IEnumerable<ParametrosReglas> parametrosReglas, TipoAlcance tipoAlcance, GrupoInfo grupoInfo,
            bool firstTime, DefinicionParametroInfoEx paso, bool resultadoCondicion)
        {
            foreach (var parametroRegla in parametrosReglas)
            {
                var tipo = parametroRegla.Tipo;
                // ParseValue can change the type through ref, and the adjusted type is written
                // back onto the rule.
                parametroRegla.Valor = Models.ProcesoInfo.ParseValue(parametroRegla.Valor, ref tipo, this.Logger);
                parametroRegla.Tipo = tipo;

                foreach (var workflowInfo in this.ProcesoInfo.Workflows)
                {
                    ListaIdentificadoresInfo identificadoresInfos = null;
                    Models.ListaParametros parametros = null;

                    switch (tipoAlcance)
                    {
                        case TipoAlcance.Global:
                            identificadoresInfos = workflowInfo.ParametrosGlobales;
                            parametros = paso.ParametrosGlobales;
                            break;

                        case TipoAlcance.Grupal:
                            // When the step itself doesn't define the group, a fresh step
                            // definition is loaded and checked. If that fails, each other step
                            // referenced by the group's identifiers is tried until one defines the
                            // group.
                            if (workflowInfo.ParametrosGrupales.TryGetValue(grupoInfo, out var identificadoresInfo))
                            {
                                identificadoresInfos = identificadoresInfo;
                                if (paso.ParametrosGrupales.TryGetValue(grupoInfo, out var par))
                                {
                                    parametros = par;
                                }
                                else
                                {
                                    var pasoAux = ProcesoInfo.GetDefinicionParametroInfo(WorkflowsInfo, paso.PasoId, true, resultadoCondicion, updateStatus: false, isProcessed: false);

                                    if (pasoAux.ParametrosGrupales.TryGetValue(grupoInfo, out var p))
                                    {
                                        parametros = p;
                                        // Exits the switch with parametros set, skipping the
                                        // search of other steps.
                                        break;
                                    }

                                    // Candidate steps are the distinct ids from the identifiers'
                                    // PasosInfos, excluding both the current step and the freshly
                                    // loaded one.
                                    var pasoIds = identificadoresInfo
                                        .Where(p => p.PasosInfos != null)
                                        .SelectMany(x => x.PasosInfos.Where(p => p.PasoId != paso.PasoId && p.PasoId != pasoAux.PasoId).Select(t => t.PasoId)).Distinct().ToList();

                                    foreach (var pasoId in pasoIds)
                                    {
                                        pasoAux = ProcesoInfo.GetDefinicionParametroInfo(WorkflowsInfo, pasoId, false, resultadoCondicion, updateStatus: false, isProcessed: false);
                                        if (pasoAux.ParametrosGrupales.TryGetValue(grupoInfo, out var g))
                                        {
                                            parametros = g;
                                            break;
                                        }
                                    }

                                    if (parametros is not null)
                                        break;
                                }
                            }
                            else
                            {
                                // A workflow without this group gets a new group entry seeded with
                                // an identifier for the group's own Identificador.
                                identificadoresInfos = new ListaIdentificadoresInfo();
                                workflowInfo.ParametrosGrupales.Add(grupoInfo, identificadoresInfos);

                                identificadoresInfos.Add(new(grupoInfo.Identificador, parametroRegla.Tipo, null));
                            }
                            break;

                        case TipoAlcance.Individual:
                            identificadoresInfos = workflowInfo.ParametrosIndividuales;
                            parametros = paso.ParametrosIndividuales;
                            break;
                    }

                    // An identifier missing from the workflow is created here, so every returned
                    // parameter ends up stored.
                    var identificadores = identificadoresInfos.FirstOrDefault(x => x.Identificador == parametroRegla.Identificador);
                    if (identificadores is not null)
                    {
                        if (firstTime)
                        {
                            identificadores.Valores.Clear();
                        }
                      
                    }
                    else
                    {
                        identificadores = new(parametroRegla.Identificador, parametroRegla.Tipo, null);
                        identificadoresInfos.Add(identificadores);
                    }
                    identificadores.Valores.Add(parametroRegla.Valor);

                    // Only the first stored value is mirrored into the step parameter; additional
                    // row values stay only in the identifier.
                    if (identificadores.Valores.Count == 1)
                    {
                        // Esto es para asignarle el valor en parametros para que lo pueda usar el cotizador
                        if (parametros is not null)
                        {
                            var parametro = parametros.FirstOrDefault(x => x.Identificador == identificadores.Identificador);

                            if (parametro is not null)
                            {
                                parametro.Valor = identificadores.Valores[0];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites each matching global identifier with the step parameter's single current
        /// value. Step parameters with no identifier of the same name are ignored.
        /// </summary>
        private static void ActualizarValoresParametros(Models.ListaParametros listaParametros, ListaIdentificadoresInfo identificadoresInfos)
        {
            foreach (var parametro in listaParametros)
            {
                var identificadores = identificadoresInfos.FirstOrDefault(x => x.Identificador == parametro.Identificador);
                if (identificadores is not null)
                {
                    identificadores.Valores.Clear();
                    identificadores.Valores.Add(parametro.Valor);
                }
            }
        }

        /// <summary>
        /// Loads tabular step values into identifiers. The rows are dictionaries keyed by each
        /// parameter's DefinicionParametro, and values are stored under the parameter's
        /// Identificador. Example: rows {A:1} and {A:2} leave A's identifier with [1, 2].
        /// </summary>
        private static void ActualizarValoresParametros(List<IDictionary<string, object>> listaParametros, Models.ListaParametros parametros, ListaIdentificadoresInfo identificadoresInfos)
        {
            // Only the first row's columns decide which identifiers are cleared; with no rows,
            // nothing is cleared or loaded.
            var columns = listaParametros.FirstOrDefault()?.Keys;
            if (columns is not null)
            {
                // Actualiza los valores para cada parámetro del paso
                foreach (var nombre in columns)
                {
                    // Ajusta la lista de valores para cada uno de los parámetros del paso
                    var parametro = parametros.FirstOrDefault(x => x.DefinicionParametro == nombre);
                    var identificador = identificadoresInfos.FirstOrDefault(x => x.Identificador == parametro.Identificador);
                    identificador?.Valores.Clear();
                }
            }

            // Carga los nuevos valores en las identificadores
            foreach (var fila in listaParametros)
            {
                foreach (var columna in fila.Keys)
                {
                    var parametro = parametros.FirstOrDefault(x => x.DefinicionParametro == columna);
                    var identificador = identificadoresInfos.FirstOrDefault(x => x.Identificador == parametro.Identificador);
                    if (identificador is not null)
                        identificador.Valores.Add(fila[columna]);
                }
            }
        }

        /// <summary>
        /// Crea los diccionarios que espera el cotizador en parámetros en el paso
        /// </summary>
        /// <param name="identificadoresInfos">Es la información obtenida de la base de datos</param>
        /// <param name="listaParametrosReglas">
        /// Si se está cargando información global ó individual, usar esta bandera para hacer que los parámetros 
        /// se carguen como un solo diccionario
        /// </param>
        /// <param name="pasoId">Es el id del paso</param>
        /// <param name="listaParametrosReglasList">Es la lista en la que se crearán los diccionarios un diccionario por cada "fila"</param>
        private static void CrearParametrosReglas(ListaIdentificadoresInfo identificadoresInfos, ListaParametrosReglas listaParametrosReglas,
            int pasoId, List<ListaParametrosReglas> listaParametrosReglasList)
        {
            // A null list means a new rule list is created for each row. Otherwise every row is
            // appended to the supplied list, as happens for globals.
            var crearLista = listaParametrosReglas is null;

            // Obtiene el número de filas
            if (identificadoresInfos is not null && identificadoresInfos.Any())
            {
                // The row count is the longest value list, or 1 when every list is empty. Example:
                // identifiers with 2 and 3 values give 3 rows, and the shorter one gets a null
                // Valor in row 2.
                var numeroElementos = identificadoresInfos.Any(x => x.Valores.Count > 0) ? identificadoresInfos.Max(x => x.Valores.Count) : 1;
                // Carga los parámetros para las variables
                for (int i = 0; i < numeroElementos; ++i)
                {
                    if (crearLista)
                        listaParametrosReglas = new();

                    foreach (var parametroInfo in identificadoresInfos)
                    {
                        ActualizarParametrosReglas(listaParametrosReglas, parametroInfo, i, pasoId);
                    }

                    // Rows are added to the output list only when it is provided and the row has
                    // rules.
                    if (listaParametrosReglas.Count > 0 && listaParametrosReglasList is not null)
                    {
                        listaParametrosReglasList.Add(listaParametrosReglas);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one rule for an identifier at a given row. Its settings come from the first
        /// matching parameter of this step's tasks. If this step has none, they come from the first
        /// matching parameter of any step, and PasoActual is then false.
        /// </summary>
        private static void ActualizarParametrosReglas(ListaParametrosReglas listaParametrosReglas, IdentificadoresInfo identificadoresInfo,
            int fila, int pasoId)
        {
            var pasoActual = identificadoresInfo.PasosInfos?.Any() ?? false;
            var parametroInfo = identificadoresInfo.PasosInfos?.Where(x => x.PasoId == pasoId)
                    .SelectMany(x => x.TareasInfos.SelectMany(t => t.ListaParametros))
                    .FirstOrDefault();

            if (parametroInfo is null)
            {
                pasoActual = false;
                parametroInfo = identificadoresInfo.PasosInfos?
                        .SelectMany(x => x.TareasInfos.SelectMany(t => t.ListaParametros))
                        .FirstOrDefault();
            }

            // Without parameter metadata, the rule uses Consolidacion.CrearFila, no grouping,
            // neither input nor output, and the identifier's own type.
            ParametrosReglas parametrosReglas = new()
            {
                Identificador = identificadoresInfo.Identificador,
                PasoActual = pasoActual,
                Valor = fila < identificadoresInfo.Valores?.Count ? identificadoresInfo.Valores[fila] : null,

                Consolidacion = parametroInfo?.Consolidacion ?? Consolidacion.CrearFila,
                DefinicionAgrupacion = parametroInfo?.DefinicionAgrupacion,
                DefinicionAgrupacionId = parametroInfo?.DefinicionAgrupacionId ?? 0,
                DefinicionAgrupacionDestino = parametroInfo?.DefinicionAgrupacionDestino,
                DefinicionAgrupacionIdDestino = parametroInfo?.DefinicionAgrupacionIdDestino ?? 0,
                Entrada = parametroInfo?.Entrada ?? false,
                Salida = parametroInfo?.Salida ?? false,
                Tipo = parametroInfo?.Tipo ?? identificadoresInfo.Tipo
            };

            listaParametrosReglas.Add(parametrosReglas);
        }
        #endregion Protected Methods

        #region Implement IDisposable
        /// <summary>
        /// Marks the component disposed before anything else, so later renders, re-renders and
        /// saves stop. Repeated calls only log.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Logger.LogInformation("In WorkflowsProceso.Dispose; disposing={Disposing}; _disposed={IsDisposed}", disposing, _isDisposed);

            if (!_isDisposed)
            {
                _isDisposed = true;
                ReleaseResources();

                if (disposing)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Called by the framework when the component leaves the render tree.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Implement IDisposable


    }

}
