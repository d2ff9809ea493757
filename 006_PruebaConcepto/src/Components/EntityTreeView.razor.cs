/*
 * Renders one level of a product hierarchy as a DevExpress tree and nests further copies of itself
 * for the levels below. Parameter setters and OnInitialized call RefreshData, which fetches rows
 * from ValvitoService for the cascaded master record and workflow once the component is
 * initialized and the ids are positive. The first render shows a busy indicator, and OnAfterRender
 * clears it and re-renders to show the tree. The tree has a node hosting
 * DefinicionProcesosTreeView and a header node whose children come from GetSubEntity, which
 * derives the next level from the shared rows and caches it per parent record id. Each child that
 * is not a coverage (Amparo) hosts its own EntityTreeView, so Paquete, Producto and Plan levels
 * nest down to coverage leaves.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using PruebaConcepto.Components.Definiciones;
using PruebaConcepto.Models;
using PruebaConcepto.Services;
using System.Collections.Generic;
using System.Linq;

namespace PruebaConcepto.Components
{
    public class EntityTreeView : ComponentBase
    {
        /// <summary>
        /// These hold the master record and workflow id used by the last fetch, and RefreshData
        /// compares against them to skip a repeat fetch.
        /// </summary>
        private EntityInfo _lastMasterRecord;
        /// <summary>
        /// This is the parent record id that SourceData was built for. GetSubEntity rebuilds when
        /// it differs, and RefreshData sets it to -1 after each fetch so new rows are not served
        /// from the old list.
        /// </summary>
        private int _lastParentRecordId;
        private int _lastWorkflowId;
        private int _workflowId;
        /// <summary>
        /// Set in OnInitialized. Until then RefreshData returns at once, so parameter setters that
        /// run earlier neither fetch nor request a render.
        /// </summary>
        private bool _initialized;

        private EntityInfo _entityInfo;

        [Parameter]
        public EntityInfo EntityInfo
        {
            get => _entityInfo;
            set
            {
                if (_entityInfo != value)
                {
                    Logger.LogTrace("EntityTreeView.EntityInfo changed from {oldValue} to {newValue}", _entityInfo, value);

                    _entityInfo = value;
                    // Paquete and Producto start with the header node expanded, while Plan and
                    // later levels start collapsed; a null EntityInfo gives false.
                    TreeViewNodeExpanded = _entityInfo is not null ? _entityInfo.Entity < Entity.Plan : false;
                    // Passing true bypasses the cache check in RefreshData, so a changed entity
                    // always refetches once the component is initialized.
                    RefreshData(stateHasChanged: true);
                }
            }
        }

        [Parameter]
        public List<Dato> Datos { get; set; }

#nullable disable
        [CascadingParameter]
        public List<Entity> Entities { get; set; }

        [CascadingParameter]
        public EntityInfo MasterRecord { get; set; }

        public bool TreeViewNodeExpanded { get; set; }

        [Inject]
        protected ValvitoService ValvitoService { get; set; }

        [CascadingParameter]
        public int WorkflowId
        {
            get => _workflowId;
            set
            {
                if (_workflowId != value)
                {
                    Logger.LogTrace("EntityTreeView.WorkflowId changed from {oldValue} to {newValue}", _workflowId, value);

                    _workflowId = value;
                    RefreshData(stateHasChanged: true);
                }
            }
        }

        [Inject]
        protected ILogger<EntityTreeView> Logger { get; set; }
        protected DevExpress.Blazor.DxTreeView TreeView { get; set; }

        protected List<EntityInfo> SourceData { get; set; }
        /// <summary>
        /// True from OnInitialized until the first OnAfterRender, so the first render shows only
        /// BussyIndicator.
        /// </summary>
        protected bool IsBussy { get; set; }

        /// <summary>
        /// Names the level listed under the header node, which is the children of the current
        /// entity. It is read only from BuildRootNodes, which runs after EntityInfo has been
        /// checked to be non-null.
        /// </summary>
        protected string Title => EntityInfo.Entity switch
        {
            Entity.Paquete => "Productos",
            Entity.Producto => "Planes",
            Entity.Plan => "Amparos",
            _ => string.Empty
        };

        protected override void OnInitialized()
        {
            _initialized = true;
            IsBussy = true;
            Logger.LogTrace("In EntityTreeView.OnInitialized for MasterRecord={MasterRecord}", MasterRecord);
            // Passing false lets the cache check apply, but _lastMasterRecord starts null and so
            // does not match a positive MasterRecord. The first call therefore fetches, even in
            // nested instances that already received Datos from their parent.
            RefreshData(stateHasChanged: false);
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            // The flag is cleared before StateHasChanged so that the re-render triggered here sees
            // false and does not come back into this branch.
            if (IsBussy)
            {
                IsBussy = false;
                StateHasChanged();
            }
        }

        private void RefreshData(bool stateHasChanged)
        {
            if (!_initialized)
            {
                Logger.LogTrace("Saliendo de RefreshData porque el componente no se ha inicializado");
                return;
            }
            // Nothing is fetched unless MasterRecord, EntityInfo and WorkflowId all carry positive
            // ids. The render request at the end still runs in that case.
            if (MasterRecord?.RecordId > 0)
            {
                if (EntityInfo?.RecordId > 0 && WorkflowId > 0)
                {
                    // Rows are reused only when stateHasChanged is false, the rows exist, and they
                    // were fetched for the same master record and workflow.
                    if (Datos != null && _lastMasterRecord == MasterRecord && _lastWorkflowId == WorkflowId && !stateHasChanged)
                    {
                        Logger.LogTrace("Saliendo de EntityTreeView.RefreshData para MasterRecord={MasterRecord} con {Count} registros; WorkflowId={WorkflowId}", MasterRecord, Datos.Count, WorkflowId);
                        return;
                    }

                    _lastMasterRecord = MasterRecord;
                    _lastWorkflowId = WorkflowId;

                    Logger.LogTrace("Obteniendo datos para MasterRecord={MasterRecord}, EntityInfo={EntityInfo}, WorkflowId={WorkflowId}", MasterRecord, EntityInfo, WorkflowId);
                    // A null result keeps the rows already held, such as those passed in by a
                    // parent instance.
                    Datos = ValvitoService.GetDatos(MasterRecord, EntityInfo, WorkflowId) ?? Datos;
                    Logger.LogTrace("Se obtuvieron datos para MasterRecord={MasterRecord}, EntityInfo={EntityInfo}, WorkflowId={WorkflowId}", MasterRecord, EntityInfo, WorkflowId);

                    _lastParentRecordId = -1;
                }
            }

            if (stateHasChanged)
                StateHasChanged();
        }

        protected List<EntityInfo> GetSubEntity()
        {
            // For example, after a fetch the key is -1, so a Producto with RecordId 7 rebuilds the
            // list and stores 7. The next render with RecordId 7 then reuses that list.
            if (_lastParentRecordId != EntityInfo.RecordId || SourceData == null)
            {
                _lastParentRecordId = EntityInfo.RecordId;

                IEnumerable<EntityInfo> result = null;
                // Each case maps the matching rows to the next level down. Amparo, or any other
                // entity, leaves result null.
                switch (EntityInfo.Entity)
                {
                    case Entity.Paquete:
                        result = from x in Datos where x.PaqueteId == EntityInfo.RecordId select new EntityInfo(x.ProductoId, x.Producto, Entity.Producto);
                        break;
                    case Entity.Producto:
                        result = from x in Datos where x.ProductoId == EntityInfo.RecordId select new EntityInfo(x.PlanId, x.Plan, Entity.Plan);
                        break;
                    case Entity.Plan:
                        result = from x in Datos where x.PlanId == EntityInfo.RecordId select new EntityInfo(x.AmparoId, x.Amparo, Entity.Amparo);
                        break;
                }

                // Rows repeat a child once for each of its descendants, so duplicates are dropped
                // by RecordId before sorting by name. For example, rows with ProductoId 10, 10 and
                // 11 under Paquete 5 give two products. A null result leaves SourceData null,
                // which makes every later call rebuild.
                SourceData = result?.DistinctBy(x => x.RecordId).OrderBy(x => x.Nombre).ToList();
            }
            else
            {
                Logger.LogTrace("Utilizando cache en GetSubEntity; EntityInfo={EntityInfo}", EntityInfo);
            }

            return SourceData ?? new List<EntityInfo>();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // There are three outcomes: the busy indicator while IsBussy is set, the tree when the
            // ids are present, and otherwise the no-data message.
            if (IsBussy)
            {
                builder.OpenComponent<BussyIndicator>(0);
                builder.CloseComponent();
                return;
            }

            // Unlike RefreshData, this accepts any non-null MasterRecord, so the tree can render
            // with Datos passed by a parent even when no fetch ran.
            if (MasterRecord != null && EntityInfo?.RecordId > 0 && WorkflowId > 0)
            {
                builder.OpenComponent<DxTreeView>(1);
                builder.AddComponentParameter(2, "LoadChildNodesOnDemand", true);
                builder.AddComponentParameter(3, "CssClass", "ValvitoTreeView");
                // Nodes is passed as a fragment, so the root nodes read the component's fields at
                // the time the tree renders them.
                builder.AddComponentParameter(4, "Nodes", (RenderFragment)BuildRootNodes);
                builder.AddComponentReferenceCapture(31, value => TreeView = (DxTreeView)value);
                builder.CloseComponent();
                return;
            }

            builder.AddMarkupContent(32, "<div style=\"text-align: center\">Sin datos para mostrar.</div>");
        }

        /// <summary>
        /// Builds two root nodes. The first is always expanded and hosts DefinicionProcesosTreeView
        /// for the current entity and rows. The second is a header titled by Title, with children
        /// from BuildSubEntityNodes.
        /// </summary>
        private void BuildRootNodes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxTreeViewNode>(5);
            builder.AddComponentParameter(6, "Expanded", true);
            builder.AddComponentParameter(7, "Template", (RenderFragment<ITreeViewNodeInfo>)(context => templateBuilder =>
            {
                templateBuilder.OpenComponent<DefinicionProcesosTreeView>(8);
                templateBuilder.AddComponentParameter(9, "EntityInfo", EntityInfo);
                templateBuilder.AddComponentParameter(10, "Datos", Datos);
                templateBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<DxTreeViewNode>(12);
            builder.AddComponentParameter(13, "Text", Title);
            builder.AddComponentParameter(14, "Expanded", TreeViewNodeExpanded);
            builder.AddComponentParameter(15, "Nodes", (RenderFragment)BuildSubEntityNodes);
            builder.CloseComponent();
        }

        private void BuildSubEntityNodes(RenderTreeBuilder builder)
        {
            // Null rows mean no data has arrived yet, so the header shows the busy indicator
            // instead of a list.
            if (Datos == null)
            {
                builder.OpenComponent<BussyIndicator>(16);
                builder.CloseComponent();
                return;
            }

            if (Datos.Count > 0)
            {
                int position = 0;
                foreach (EntityInfo subEntity in GetSubEntity())
                {
                    // Only the first child is expanded, and only when it is not a coverage. The
                    // value is kept per child, so the nested fragment reads its own child's value
                    // and the header node's TreeViewNodeExpanded is left alone.
                    var expanded = ++position == 1 && subEntity.Entity < Entity.Amparo;
                    // Coverages have no children of their own, so they take the else branch as
                    // plain leaves.
                    if (subEntity.Entity < Entity.Amparo)
                    {
                        builder.OpenComponent<DxTreeViewNode>(17);
                        builder.AddComponentParameter(18, "Text", subEntity.Nombre);
                        builder.AddComponentParameter(19, "Expanded", expanded);
                        builder.AddComponentParameter(20, "Nodes", (RenderFragment)(nodesBuilder =>
                        {
                            nodesBuilder.OpenComponent<DxTreeViewNode>(21);
                            nodesBuilder.AddComponentParameter(22, "Expanded", expanded);
                            nodesBuilder.AddComponentParameter(23, "Template", (RenderFragment<ITreeViewNodeInfo>)(context => templateBuilder =>
                            {
                                // The nested EntityTreeView gets subEntity and the same rows,
                                // takes MasterRecord and WorkflowId from the cascade, and repeats
                                // this layout one level down.
                                templateBuilder.OpenComponent<EntityTreeView>(24);
                                templateBuilder.AddComponentParameter(25, "EntityInfo", subEntity);
                                templateBuilder.AddComponentParameter(26, "Datos", Datos);
                                templateBuilder.CloseComponent();
                            }));
                            nodesBuilder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenComponent<DxTreeViewNode>(27);
                        builder.AddComponentParameter(28, "Text", subEntity.Nombre);
                        builder.CloseComponent();
                    }
                }
            }
            else
            {
                // When rows exist but none are present, a single leaf shows the no-data text.
                builder.OpenComponent<DxTreeViewNode>(29);
                builder.AddComponentParameter(30, "Text", "Sin datos para mostrar.");
                builder.CloseComponent();
            }
        }
    }
}
