/*
 * Shows a record's processes as a DevExpress tree. It has a root "Procesos" node and one node per
 * process, each holding an optional "Workflow" node that hosts a WorkflowGrid and a "Tareas" node
 * that hosts a TareasTreeView. RefreshData loads DatoProcesos through ValvitoService for the
 * cascaded MasterRecord and WorkflowId, and derives Procesos from them. Setting EntityInfo to a
 * different value clears both lists and forces a reload. While DatoProcesos is null, a spinner is
 * rendered instead of the tree.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using PruebaConcepto.Models;
using System.Collections.Generic;
using System.Linq;

namespace PruebaConcepto.Components.Definiciones
{
    //We inherit from ComponentBase<DefinicionProcesosTreeView>
    //so that the razor component can initialize and access
    //the Valvito's created services.
    public class DefinicionProcesosTreeView: ComponentBase<DefinicionProcesosTreeView >
    {
        //Parameters reçeived.
        [Parameter]
        public EntityInfo EntityInfo
        {
            get => _entityInfo;
            set
            {
                // Only a different value resets the data, so re-rendering with the same EntityInfo
                // instance does not reload.
                if (_entityInfo != value)
                {
                    Logger.LogTrace($"{nameof(DefinicionProcesosTreeView)}.EntityInfo changed from {{oldValue}} to {{newValue}}", _entityInfo, value);
                    _entityInfo = value;
                    DatoProcesos = null;
                    Procesos = null;
                    // Passing true skips the cached-data check in RefreshData, collapses the tree
                    // and re-renders. If the load conditions fail, both lists stay null and the
                    // spinner shows.
                    RefreshData(true);
                }
            }
        }
        EntityInfo _entityInfo;
        [CascadingParameter]
        public EntityInfo MasterRecord { get; set; }
        [CascadingParameter]
        public int WorkflowId { get; set; }
        [Parameter]
        public List<Dato> Datos { get; set; }
        [CascadingParameter]
        public bool Expanded { get; set; }

        protected DxTreeView TreeView { get; set; }


        //Normal members
        protected List<ProcesoEntityInfo> Procesos { get; set; }
        protected List<DatosProceso> DatoProcesos { get; set; }

        /// <summary>
        /// Shared by all node fragments. Each fragment reads the value current when the fragment
        /// executes, not when it was created. It is set in OnAfterRender and overwritten for each
        /// process in RenderProcesoNodes.
        /// </summary>
        public bool TreeViewNodeExpanded { get; set; }

        protected override void OnAfterRender(bool firstRender)
        {
            // True only after the first render and false on every later render.
            TreeViewNodeExpanded = firstRender;
            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// MasterRecord used for the last load, compared with == to decide whether the cached
        /// DatoProcesos can be reused.
        /// </summary>
        private EntityInfo _lastMasterRecord;

        protected override void RefreshData(bool stateHasChanged = false)
        {
            if (!Initialized)
            {
                Logger.LogTrace("Saliendo de RefreshData porque el componente no se ha inicializado");
                return;
            }

            // A null MasterRecord makes the comparison null, which is false. With no positive
            // RecordId or WorkflowId, the existing lists are left unchanged.
            if (MasterRecord?.RecordId > 0 && WorkflowId > 0)
            {
                // Reuses the loaded data when the same master is shown and no reload was forced.
                if (DatoProcesos != null && _lastMasterRecord == MasterRecord && !stateHasChanged)
                {
                    Logger.LogTrace("Saliendo de RefreshData para MasterRecord={MasterRecord} con {Count} registros", MasterRecord, DatoProcesos.Count);
                    return;
                }

                _lastMasterRecord = MasterRecord;
                Logger.LogTrace("Obteniendo DatoTareas. IsValid={isValid}", DatoProcesos != null);
                DatoProcesos = ValvitoService.GetDatoProcesos(MasterRecord, EntityInfo, WorkflowId);
                // Collapses the rows to one ProcesoEntityInfo per RecordId. For example, rows for
                // processes 5, 5 and 7 yield two tree nodes. A null result leaves Procesos null.
                Procesos = DatoProcesos?
                    .Select(x => new ProcesoEntityInfo(x.ProcesoId, x.DefinicionProcesoId, x.Proceso, Models.Entity.Proceso))
                    .DistinctBy(x => x.RecordId)
                    .ToList();
            }

            // TreeView is only captured once the tree has rendered, which requires DatoProcesos to
            // be non-null; until then there is nothing to collapse.
            if (stateHasChanged)
            {
                TreeView?.CollapseAll();
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsBussy)
            {
                builder.OpenComponent<BussyIndicator>(0);
                builder.CloseComponent();
                return;
            }

            // Null means not loaded yet. An empty list still renders the tree, with a "Sin datos"
            // placeholder node.
            if (DatoProcesos == null)
            {
                builder.AddMarkupContent(1, "<div class=\"spinner\"></div>");
                return;
            }

            builder.OpenComponent<DxTreeView>(2);
            builder.AddAttribute(3, "LoadChildNodesOnDemand", false);
            builder.AddAttribute(4, "CssClass", "ValvitoTreeViews");
            builder.AddAttribute(5, "Nodes", (RenderFragment)RenderRootNode);
            // Keeps the tree instance so RefreshData can call CollapseAll on it.
            builder.AddComponentReferenceCapture(6, reference => TreeView = (DxTreeView)reference);
            builder.CloseComponent();
        }

        private void RenderRootNode(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxTreeViewNode>(0);
            builder.AddAttribute(1, "Text", "Procesos");
            // The root node is always rendered expanded.
            builder.AddAttribute(2, "Expanded", true);
            builder.AddAttribute(3, "Nodes", (RenderFragment)RenderProcesoNodes);
            builder.CloseComponent();
        }

        private void RenderProcesoNodes(RenderTreeBuilder builder)
        {
            // Null or empty Procesos falls through to the placeholder node.
            if (Procesos?.Count > 0)
            {
                var index = 0;
                foreach (var proceso in Procesos)
                {
                    //Only the first process starts expanded.
                    TreeViewNodeExpanded = ++index == 1;
                    builder.OpenComponent<DxTreeViewNode>(0);
                    builder.AddAttribute(1, "Text", proceso.Nombre);
                    builder.AddAttribute(2, "Expanded", TreeViewNodeExpanded);
                    // Each process gets its own child fragment, bound to that proceso.
                    builder.AddAttribute(3, "Nodes", RenderProcesoChildren(proceso));
                    builder.CloseComponent();
                }
            }
            else
            {
                // Sequence numbers differ from the loop branch, so the diff never treats the
                // placeholder node as a process node.
                builder.OpenComponent<DxTreeViewNode>(4);
                builder.AddAttribute(5, "Text", "Sin datos para mostrar.");
                builder.AddAttribute(6, "Expanded", TreeViewNodeExpanded);
                builder.CloseComponent();
            }
        }

        private RenderFragment RenderProcesoChildren(ProcesoEntityInfo proceso) => builder =>
        {
            // The Workflow node appears only for a Paquete entity or a Producto master record.
            // Otherwise only Tareas is shown.
            if (EntityInfo.Entity == Models.Entity.Paquete || MasterRecord?.Entity == Models.Entity.Producto)
            {
                builder.OpenComponent<DxTreeViewNode>(0);
                builder.AddAttribute(1, "Text", "Workflow");
                builder.AddAttribute(2, "Expanded", TreeViewNodeExpanded);
                builder.AddAttribute(3, "Nodes", RenderWorkflowNode(proceso));
                builder.CloseComponent();
            }

            builder.OpenComponent<DxTreeViewNode>(4);
            builder.AddAttribute(5, "Text", "Tareas");
            // No Expanded attribute is set here, so this node uses the DxTreeViewNode default.
            builder.AddAttribute(6, "Nodes", RenderTareasNode(proceso));
            builder.CloseComponent();
        };

        private RenderFragment RenderWorkflowNode(ProcesoEntityInfo proceso) => builder =>
        {
            // The template replaces the node's default content. The WorkflowGrid receives the
            // whole DatoProcesos list, not just this process's rows, and the context argument is
            // not used.
            RenderFragment<ITreeViewNodeInfo> template = context => content =>
            {
                content.OpenComponent<WorkflowGrid>(0);
                content.AddAttribute(1, "Proceso", proceso);
                content.AddAttribute(2, "EntityInfo", EntityInfo);
                content.AddAttribute(3, "DatoProcesos", DatoProcesos);
                content.AddAttribute(4, "Datos", Datos);
                content.CloseComponent();
            };

            builder.OpenComponent<DxTreeViewNode>(0);
            builder.AddAttribute(1, "Text", proceso.Nombre);
            builder.AddAttribute(2, "Expanded", TreeViewNodeExpanded);
            builder.AddAttribute(3, "Template", template);
            builder.CloseComponent();
        };

        private RenderFragment RenderTareasNode(ProcesoEntityInfo proceso) => builder =>
        {
            // TareasTreeView receives only the process and Datos, and loads its own task data from
            // these.
            RenderFragment<ITreeViewNodeInfo> template = context => content =>
            {
                content.OpenComponent<TareasTreeView>(0);
                content.AddAttribute(1, "Proceso", proceso);
                content.AddAttribute(2, "Datos", Datos);
                content.CloseComponent();
            };

            builder.OpenComponent<DxTreeViewNode>(0);
            builder.AddAttribute(1, "Text", proceso.Nombre);
            builder.AddAttribute(2, "Expanded", TreeViewNodeExpanded);
            builder.AddAttribute(3, "Template", template);
            builder.CloseComponent();
        };
    }
}
