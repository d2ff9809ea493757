/*
 * Shows the tasks defined for a process as an expandable DevExpress tree. Each task expands to its
 * scopes, and each scope to a parameters grid and its editable rules. Setting Proceso clears the
 * loaded list and calls RefreshData, which asks ValvitoService for the tasks of that process, the
 * workflow and the products in Datos. While the list is null the component draws a spinner. Rule
 * text edited in a memo is written straight into its TareaRegla object and checked by
 * ValidarRegla, whose messages appear under the rule editors.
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
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using static Kernel.Helpers.Helpers;

namespace PruebaConcepto.Components.Definiciones;

public class TareasTreeView : ComponentBase<TareasTreeView>
{
    #region Injections

    #endregion

    #region Properties

    /// <summary>
    /// Proceso for which TareaProcesos was last loaded; RefreshData compares it with == to skip a
    /// reload when nothing has changed.
    /// </summary>
    private EntityInfo _lastProceso;
    private ProcesoEntityInfo _proceso;
    [Parameter]
    public ProcesoEntityInfo Proceso
    {
        get => _proceso;
        set
        {
            // Only a different value resets the data, so reassigning the same Proceso on a parent
            // re-render keeps the loaded list and any rule text edited in it.
            if (_proceso != value)
            {
                Logger.LogTrace("DefinicionProcesosTreeView.Proceso changed from {oldValue} to {newValue}", _proceso, value);
                _proceso = value;
                // Clearing the list first makes RefreshData's cached-data shortcut fail, so the
                // old process's tasks cannot be kept. If the load cannot run yet, BuildRenderTree
                // shows the spinner.
                TareaProcesos = null;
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

    [CascadingParameter]
    public bool Expanded { get; set; }
    /// <summary>
    /// Shared by every rule editor: BuildRegla shows these under each memo, so the result of
    /// validating one rule appears under all rule editors rendered at that time.
    /// </summary>
    public string ErrorMessage { get; private set; }
    public string InfoMessage { get; private set; }

    #endregion

    #region Protected Members

    protected DxTreeView TreeView { get; set; }
    /// <summary>
    /// Null means not loaded yet and draws the spinner; an empty list means loaded with no tasks
    /// and draws the placeholder node.
    /// </summary>
    protected List<TareaProceso> TareaProcesos { get; set; }
    /// <summary>
    /// Distinct task names sorted alphabetically, filled by RefreshData together with
    /// TareaProcesos.
    /// </summary>
    protected List<string> Tareas { get; set; }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The busy state takes precedence over everything else, including a list that is already
        // loaded.
        if (IsBussy)
        {
            builder.OpenComponent<BussyIndicator>(0);
            builder.CloseComponent();
            return;
        }

        if (TareaProcesos == null)
        {
            builder.AddMarkupContent(1, "<div class=\"spinner\"></div>");
            return;
        }

        builder.OpenComponent<DxTreeView>(2);
        // With on-demand loading, the child Nodes fragments below are invoked when a node is
        // expanded rather than all up front.
        builder.AddAttribute(3, "LoadChildNodesOnDemand", true);
        builder.AddAttribute(4, "CssClass", "ValvitoTreeView");
        builder.AddAttribute(5, "Nodes", (RenderFragment)BuildTareaNodes);
        builder.AddComponentReferenceCapture(6, value => TreeView = (DxTreeView)value);
        builder.CloseComponent();
    }

    private void BuildTareaNodes(RenderTreeBuilder builder)
    {
        // Null and empty lists both fall to the placeholder branch, because a lifted comparison on
        // a null Count is false.
        if (TareaProcesos?.Count > 0)
        {
            foreach (var tareaProceso in TareaProcesos)
            {
                builder.OpenComponent<DxTreeViewNode>(0);
                builder.AddAttribute(1, "Text", tareaProceso.Tarea);
                // Tasks without scopes get no Nodes attribute and render as leaf nodes.
                if (tareaProceso.TareaAlcance?.Count > 0)
                {
                    // The lambda captures this iteration's tareaProceso (foreach variables are per
                    // iteration), so each node expands to its own scopes.
                    builder.AddAttribute(2, "Nodes", (RenderFragment)(nodes => BuildAlcanceNodes(nodes, tareaProceso)));
                }
                builder.CloseComponent();
            }
        }
        else
        {
            builder.OpenComponent<DxTreeViewNode>(3);
            builder.AddAttribute(4, "Text", "Sin tareas para mostrar.");
            builder.CloseComponent();
        }
    }

    private void BuildAlcanceNodes(RenderTreeBuilder builder, TareaProceso tareaProceso)
    {
        // Only reached when TareaAlcance has at least one item, as checked in BuildTareaNodes.
        foreach (var tareaAlcance in tareaProceso.TareaAlcance)
        {
            builder.OpenComponent<DxTreeViewNode>(0);
            builder.AddAttribute(1, "Text", tareaAlcance.Alcance);
            // Every scope gets children, because the Parámetros node is always added in
            // BuildAlcanceDetalle.
            builder.AddAttribute(2, "Nodes", (RenderFragment)(nodes => BuildAlcanceDetalle(nodes, tareaProceso, tareaAlcance)));
            builder.CloseComponent();
        }
    }

    private void BuildAlcanceDetalle(RenderTreeBuilder builder, TareaProceso tareaProceso, TareaAlcance tareaAlcance)
    {
        builder.OpenComponent<DxTreeViewNode>(0);
        builder.AddAttribute(1, "Text", "Parámetros");
        // Parameters are one child node whose template hosts a ParametrosGrid, given the scope's
        // parameter list and the task, grouping and scope ids.
        builder.AddAttribute(2, "Nodes", (RenderFragment)(nodes =>
        {
            nodes.OpenComponent<DxTreeViewNode>(0);
            nodes.AddAttribute(1, "Template", (RenderFragment<ITreeViewNodeInfo>)(context => template =>
            {
                template.OpenComponent<ParametrosGrid>(0);
                template.AddAttribute(1, "TareaParametros", tareaAlcance.TareaParametros);
                template.AddAttribute(2, "TareaId", tareaProceso.TareaId);
                template.AddAttribute(3, "AgrupacionId", tareaAlcance.AgrupacionId);
                template.AddAttribute(4, "AlcanceId", tareaAlcance.AlcanceId);
                template.CloseComponent();
            }));
            nodes.CloseComponent();
        }));
        builder.CloseComponent();

        // The Reglas node appears only when the scope has at least one rule; otherwise only
        // Parámetros is shown.
        if (tareaAlcance.TareaRegla?.Count > 0)
        {
            builder.OpenComponent<DxTreeViewNode>(3);
            builder.AddAttribute(4, "Text", "Reglas");
            builder.AddAttribute(5, "Nodes", (RenderFragment)(nodes =>
            {
                foreach (var regla in tareaAlcance.TareaRegla)
                {
                    nodes.OpenComponent<DxTreeViewNode>(0);
                    nodes.AddAttribute(1, "Text", regla.Nombre);
                    // Each rule expands to a single child repeating its name, whose template holds
                    // the editor built by BuildRegla.
                    nodes.AddAttribute(2, "Nodes", (RenderFragment)(detalle =>
                    {
                        detalle.OpenComponent<DxTreeViewNode>(0);
                        detalle.AddAttribute(1, "Text", regla.Nombre);
                        detalle.AddAttribute(2, "Template", (RenderFragment<ITreeViewNodeInfo>)(context => template => BuildRegla(template, regla)));
                        detalle.CloseComponent();
                    }));
                    nodes.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }

    private void BuildRegla(RenderTreeBuilder builder, TareaRegla regla)
    {
        builder.OpenComponent<DxMemo>(0);
        builder.AddAttribute(1, "Rows", 15);
        builder.AddAttribute(2, "ReadOnly", false);
        builder.AddAttribute(3, "Text", regla.Regla);
        // Edits go straight into regla.Regla, the object held inside TareaProcesos. The changed
        // text survives re-renders and is what ValidarRegla sends, until RefreshData replaces the
        // list.
        builder.AddAttribute(4, "TextChanged", EventCallback.Factory.Create<string>(this, value => regla.Regla = value));
        builder.AddAttribute(5, "TextExpression", (Expression<Func<string>>)(() => regla.Regla));
        builder.CloseComponent();

        // ValidarRegla clears both messages before setting one, so normally only the error or only
        // the info block is drawn.
        if (!string.IsNullOrEmpty(ErrorMessage))
        {
            builder.AddMarkupContent(6, "<div style=\"height: 5px\"></div>");
            builder.OpenElement(7, "ul");
            builder.AddAttribute(8, "class", "validation-errors");
            builder.OpenElement(9, "li");
            builder.AddAttribute(10, "class", "validation-message");
            builder.AddContent(11, ErrorMessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(InfoMessage))
        {
            builder.AddMarkupContent(12, "<div style=\"height: 5px\"></div>");
            builder.OpenElement(13, "ul");
            builder.AddAttribute(14, "class", "validation-errors");
            builder.OpenElement(15, "li");
            builder.AddAttribute(16, "class", "validation-message");
            builder.AddAttribute(17, "style", "color: var(--success)");
            builder.AddContent(18, InfoMessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.AddMarkupContent(19, "<div style=\"height: 5px\"></div>");
        builder.OpenComponent<DxButton>(20);
        builder.AddAttribute(21, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ValidarRegla(regla)));
        builder.AddAttribute(22, "Text", "Validar y guardar regla");
        builder.AddAttribute(23, "IconCssClass", "fas fa-spell-check button-icon");
        // Enabled for any non-null text, including an empty string.
        builder.AddAttribute(24, "Enabled", regla.Regla != null);
        builder.CloseComponent();
        builder.AddMarkupContent(25, "<div style=\"height: 5px\"></div>");
    }

    #endregion

    #region Methods

    /// <summary>
    /// Loads TareaProcesos and Tareas for the current Proceso. Passing true both forces a reload
    /// past the shortcut and requests a re-render at the end.
    /// </summary>
    protected override void RefreshData(bool stateHasChanged)
    {
        if (!Initialized)
        {
            Logger.LogTrace("Saliendo de RefreshData porque el componente no se ha inicializado");
            return;
        }

        // Without a master record whose RecordId is above zero and a workflow id above zero,
        // nothing is loaded and a null TareaProcesos keeps the spinner.
        if (MasterRecord?.RecordId > 0 && WorkflowId > 0)
        {
            #region En caso actualización

            // Shortcut: data already present for the same Proceso and no forced refresh.
            if (TareaProcesos is { } && _lastProceso == Proceso && !stateHasChanged)
            {
                Logger.LogTrace("Saliendo de RefreshData para MasterRecord={MasterRecord} con {Count} registros", MasterRecord, TareaProcesos.Count);
                return;
            }
            _lastProceso = Proceso;

            #endregion

            #region Cargar datos

            Logger.LogTrace("Obteniendo TareaProcesos. IsValid={isValid}", TareaProcesos is {});

            // Product ids, one per product, ordered by product name; Datos and Proceso must be
            // non-null here. Example: Datos rows (2,B), (1,A), (2,B) give [1, 2].
            var productosKey = Datos.Select(x => new {x.ProductoId, x.Producto}).DistinctBy(p => p.ProductoId).OrderBy(p => p.Producto).Select(x => x.ProductoId).ToList();

            TareaProcesos = ValvitoService.GetTareaProcesos(Proceso.RecordId, WorkflowId, productosKey);

            // Example: tasks Revisar, Aprobar, Revisar give [Aprobar, Revisar].
            Tareas = TareaProcesos.Select(x => x.Tarea).Distinct().OrderBy(t => t).ToList();

            #endregion
        }

        #region Actualiza componente si se requiere

        if (stateHasChanged)
        {
            StateHasChanged();
        }
        #endregion
    }

    #endregion

    #region Eventos

    /// <summary>
    /// Runs from a rule's button and clears both messages first, so only the latest outcome is
    /// shown. Because the EventCallback is created with this component as receiver, the component
    /// re-renders after the handler and the message appears.
    /// </summary>
    protected void ValidarRegla(TareaRegla tareaRegla)
    {
        try
        {
            ErrorMessage = InfoMessage = "";
            var valido = ValvitoService.ValidarRegla(tareaRegla, out var error);
            if (valido == false)
                ErrorMessage = "La regla tiene errores: " + error;
            else
            {
                InfoMessage = "La regla se guardó exitosamente";
            }
        }
        catch (Exception exception)
        {
            // An exception from the service is shown as the error message instead of escaping the
            // click handler.
            ErrorMessage = exception.Message;
        }
    }

    #endregion
}
