/*
 * Shows, as a grid, which task each product runs at each workflow step of a process or package.
 * Setting DatoProcesos (after Proceso) clears the rows and calls RefreshData. That method asks
 * ValvitoService for task/step records, groups them by RecordId and makes each group a dictionary
 * row with the step, its type and one column per product. BuildRenderTree wraps the grid in a
 * one-item form layout when there are rows, otherwise it shows a placeholder tree node. After each
 * render, tooltip texts go to a JavaScript enableTooltips function keyed by this instance's grid
 * id.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using DevExpress.Blazor;
using Kernel.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using static Kernel.Helpers.Helpers;

namespace PruebaConcepto.Components.Definiciones;

public class WorkflowGrid : ComponentBase<WorkflowGrid>
{
    #region Injections

    [Inject] protected IJSRuntime JS { get; set; }

    #endregion

    #region Properties
    /// <summary>
    /// Per-instance id, so several grids on one page can be addressed separately by the JavaScript
    /// tooltip call.
    /// </summary>
    private readonly string _guid = $"{Guid.NewGuid()}";
    /// <summary>
    /// Master record of the last load; RefreshData skips reloading while it is unchanged.
    /// </summary>
    private EntityInfo _lastMasterRecord;

    [Parameter]
    public ProcesoEntityInfo Proceso { get; set; }

    private List<DatosProceso> _datoProcesos;
    private ProcesoEntityInfo _procesoCargado;
    [Parameter]
    public List<DatosProceso> DatoProcesos
    {
        get => _datoProcesos;
        set
        {
            // A new list instance, or a new process (Proceso is set before this parameter), resets
            // the rows and triggers a reload. A tree node re-rendered with its old template gives
            // the new list with the old process; the process then comes with the same list.
            if (_datoProcesos != value || _procesoCargado != Proceso)
            {
                _datoProcesos = value;
                _procesoCargado = Proceso;
                PasoTareaInfos = null;
                RefreshData(false);
            }
        }
    }

    [Parameter]
    public List<Dato> Datos { get; set; }

    [CascadingParameter]
    public EntityInfo MasterRecord { get; set; }

    [CascadingParameter]
    public int WorkflowId { get; set; }

    [Parameter]
    public EntityInfo EntityInfo { get; set; }

    #endregion

    #region Protected Members

    /// <summary>
    /// Texts passed to enableTooltips by index after each render; while null, no calls are made.
    /// </summary>
    protected List<string> Tooltips { get; set; }
    protected DxDataGrid<IDictionary<string, object>> Grid { get; set; }
    /// <summary>
    /// One dictionary per step group. Null (not loaded) and empty both render the placeholder tree
    /// node.
    /// </summary>
    protected List<IDictionary<string, object>> PasoTareaInfos { get; set; }
    protected string GridId => _guid;

    #endregion

    #region Life-cycle events

    /// <summary>
    /// Runs after every render, not only the first, so tooltips are reapplied to the freshly
    /// rendered grid. Entry i of Tooltips is sent as (GridId, i, text).
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {

        for (var index = 0; index < Tooltips?.Count; index++)
        {
            await JS.InvokeAsync<string>("enableTooltips", GridId, index, Tooltips[index]);
        }
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsBussy)
        {
            builder.OpenComponent<BussyIndicator>(0);
            builder.CloseComponent();
            return;
        }

        // Any row count above zero shows the grid inside a form layout item spanning all 12
        // columns.
        if (PasoTareaInfos?.Count > 0)
        {
            builder.OpenComponent<DxFormLayout>(1);
            builder.AddAttribute(2, "CssClass", "ValvitoResizableFormLayout overflow-auto");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<DxFormLayoutItem>(0);
                layout.AddAttribute(1, "ColSpanMd", 12);
                layout.AddAttribute(2, "Template", (RenderFragment<object>)(context => BuildGrid));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<DxTreeView>(4);
        builder.AddAttribute(5, "Nodes", (RenderFragment)(nodes =>
        {
            nodes.OpenComponent<DxTreeViewNode>(0);
            nodes.AddAttribute(1, "Text", "Sin workflow para mostrar.");
            nodes.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxDataGrid<IDictionary<string, object>>>(0);
        builder.AddAttribute(1, "Id", GridId);
        builder.AddAttribute(2, "CssClass", "GridCssClass");
        builder.AddAttribute(3, "Data", PasoTareaInfos);
        builder.AddAttribute(4, "ShowFilterRow", false);
        builder.AddAttribute(5, "ShowGroupPanel", false);
        builder.AddAttribute(6, "VerticalScrollBarMode", ScrollBarMode.Hidden);
        builder.AddAttribute(7, "SelectionMode", DataGridSelectionMode.SingleSelectedDataRow);
        builder.AddAttribute(8, "HorizontalScrollBarMode", ScrollBarMode.Hidden);
        builder.AddAttribute(9, "VerticalScrollableHeight", 400);
        builder.AddAttribute(10, "PageSize", 20);
        // The pager is shown only when rows exceed one 20-row page. For example, 25 rows give two
        // pages and 20 rows show no pager.
        builder.AddAttribute(11, "ShowPager", PasoTareaInfos.Count > 20);
        builder.AddAttribute(12, "PagerNavigationMode", PagerNavigationMode.Auto);
        builder.AddAttribute(13, "ColumnResizeMode", DataGridColumnResizeMode.Component);
        builder.AddAttribute(14, "EditMode", DataGridEditMode.PopupEditForm);
        builder.AddAttribute(15, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(16, value => Grid = (DxDataGrid<IDictionary<string, object>>)value);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        if (PasoTareaInfos?.Count > 0)
        {
            var columna = 0;
            // Columns come only from the first row's keys, so every row is expected to carry the
            // same keys; a key present only in later rows gets no column.
            foreach (var campo in PasoTareaInfos.FirstOrDefault())
            {
                builder.OpenComponent<DxDataGridColumn>(0);
                builder.AddAttribute(1, "Field", campo.Key);
                // The pre-increment makes the count 1-based: the second key enumerated gets 100px,
                // every other key 350px.
                builder.AddAttribute(2, "Width", ++columna == 2 ? "100px" : "350px");
                builder.CloseComponent();
            }
        }
    }

    #endregion

    #region Methods

    protected override void RefreshData(bool stateHasChanged)
    {
        if (!Initialized)
        {
            Logger.LogTrace("Saliendo de RefreshData porque el componente no se ha inicializado");
            return;
        }

        // Set before the checks, so BuildRenderTree shows the busy indicator while this runs.
        IsBussy = true;

        if (MasterRecord?.RecordId > 0 && WorkflowId > 0)
        {
            #region En caso actualización

            // Shortcut: rows exist for the same master record and no forced refresh. A new list or
            // process still reloads, because the DatoProcesos setter nulls PasoTareaInfos first.
            if (PasoTareaInfos != null && _lastMasterRecord == MasterRecord && stateHasChanged == false)
            {
                Logger.LogTrace("Saliendo de RefreshData para MasterRecord={MasterRecord} con {Count} registros", MasterRecord, DatoProcesos.Count);
                return;
            }
            _lastMasterRecord = MasterRecord;

            #endregion

            #region Cargar datos

            var watch = NEStopwatch.StartNew();

            var productos = Datos.Select(x => new {x.ProductoId, x.Producto}).DistinctBy(p => p.ProductoId).OrderBy(p => p.Producto);
            var productosKey = productos.Select(x => x.ProductoId).ToList();
            // For a package master the service receives -1 instead of the current process's
            // RecordId.
            var masterRecordId = MasterRecord.Entity == Entity.Paquete ? -1 : Proceso.RecordId;
            var tareasPasos = ValvitoService.GetTareasPasos(masterRecordId, WorkflowId, productosKey);

            // Each RecordId group becomes one grid row.
            var tareasPasosAux = tareasPasos.GroupBy(x => x.RecordId).ToList();

            PasoTareaInfos = new List<IDictionary<string, object>>();
            foreach (var tareasPaso in tareasPasosAux)
            {
                var tareasPasoDatos = tareasPaso.FirstOrDefault();
                var paresProductoTarea = tareasPaso.Select(x => new {x.ProductoId, x.Tarea}).Distinct();
                var tareasPorColumna = new Dictionary<String, object>();
                foreach (var productoTarea in paresProductoTarea)
                {
                    var producto = productos.FirstOrDefault(x => x.ProductoId == productoTarea.ProductoId);
                    // The key is the product name, or the single column Tarea when the master is a
                    // product. Dictionary.Add throws ArgumentException when two pairs give the
                    // same key, such as one product with two tasks in a step. Each ProductoId must
                    // also appear in Datos, or producto is null.
                    tareasPorColumna.Add(MasterRecord.Entity == Entity.Producto ? "Tarea" : producto.Producto, productoTarea.Tarea);
                }
            
                // Leading columns come from the group's first record. Example: pairs (1,Revisar),
                // (2,Aprobar) with products 1=A, 2=B give Paso, TipoColumna paso, A=Revisar,
                // B=Aprobar.
                Dictionary<string, object> fila = new Dictionary<string, object>()
                {
                    { "Paso", tareasPasoDatos.Paso },
                    { "TipoColumna paso", tareasPasoDatos.TipoPaso.ToString() },
                   
                };
                // Product columns are added in key order, so their order follows product name
                // regardless of record order.
                foreach (var dataProducto in tareasPorColumna.OrderBy(x => x.Key))
                {
                    fila.Add(dataProducto.Key, dataProducto.Value);
                }

                PasoTareaInfos.Add(ParametrosHelper.CreateItem(fila));
            }

            Logger.LogTrace("Saliendo de WorkflowGrid.RefreshData. El proceso tomó {watchTotal}", watch);
            #endregion
        }

        #region Actualiza componente si se requiere

        // Only forced refreshes re-render here; loads started from the parameter setter leave
        // rendering to the parameter update.
        if (stateHasChanged)
        {
            StateHasChanged();
        }

        #endregion
    }

    #endregion
}
