/*
 * Two Blazor pages, built as hand-written render trees of DevExpress form components, that copy a
 * product and show a package's definition. On both pages SetupData loads the entity list from
 * ValvitoService when asked to, and then, if RecordId is positive, passes the matching entry to
 * SetMasterRecord. MasterRecordChanged then refreshes whatever depends on that selection. The
 * product page binds a combo box and a name box, and its button calls CopiarEntity and reloads the
 * list on success. The package page also loads workflows for the selected package, keeps
 * WorkflowId in step with the chosen workflow, passes Expanded, MasterRecord and WorkflowId as
 * cascading values to an EntityTreeView, and hands copying to CopiarPopup.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using PruebaConcepto.Components;
using PruebaConcepto.Components.Definiciones;
using PruebaConcepto.Models;
using PruebaConcepto.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PruebaConcepto.Pages.Definiciones
{
    /// <summary>
    /// Page for copying a product under a new name; the product comes from a searchable combo box
    /// and the name from a text box.
    /// </summary>
    [Route("/CopiarProductos")]
    public class CopiarProductos : PaginaBase<CopiarProductos>
    {
        /// <summary>
        /// Products offered by the combo box; replaced only when SetupData runs with initDataSource
        /// true.
        /// </summary>
        protected List<EntityInfo> Productos { get; set; }
        /// <summary>
        /// Name for the copy, bound two-way to the text box and cleared after a successful copy.
        /// </summary>
        public string NombreProducto { get; set; }

        /// <summary>
        /// Re-runs the selection without reloading the list, then asks Blazor to re-render so the
        /// form reflects the new master record.
        /// </summary>
        protected override void MasterRecordChanged()
        {
            Logger.LogTrace("Iniciando medida tiempo");
            
            SetupData(false);
            StateHasChanged();
        }

        /// <summary>
        /// Loading happens only when initDataSource is true, so a call with false reuses the
        /// current Productos. With RecordId 0 nothing is selected; with RecordId 5 the product
        /// whose RecordId is 5 goes to SetMasterRecord, or null if the list has none.
        /// </summary>
        protected override void SetupData(bool initDataSource)
        {
            if (initDataSource)
            {
                Logger.LogTrace("Obteniendo lista de productos. IsValid={isValid}", Productos!=null);
                Productos = ValvitoService.GetProductos();
            }

            if (RecordId > 0)
            {
                Logger.LogTrace("SetupData; RecordId={RecordId}", RecordId);
                SetMasterRecord(Productos.FirstOrDefault(x => x.RecordId == RecordId));
            }
        }  

        /// <summary>
        /// Copies the selected product through the service; a false result leaves the typed name
        /// and the list unchanged.
        /// </summary>
        protected void CopiarProducto()
        {
            try
            {
                Logger.LogTrace("CopiarProducto. RecordId={RecordId}; NombreProducto={NombreProducto}", RecordId, NombreProducto);
                // The page has no description field, so the new name is also the description.
                if (ValvitoService.CopiarEntity(Entity.Producto, RecordId, NombreProducto, NombreProducto))
                {
                    // Clearing the name also disables the copy button on the next render, since
                    // its Enabled check needs a non-empty name.
                    NombreProducto = string.Empty;
                    // Reloads the product list so the combo box shows the copy.
                    SetupData(true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown; only their message reaches ErrorHandler, so the
                // page keeps running.
                ErrorHandler.ProcessError(ex.Message, "Error en el proceso");
            }
        }

        /// <summary>
        /// The heading always renders; while IsBussy is true only the busy indicator follows it,
        /// and the early return skips both form layouts.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Copiar productos</h3>");
            if (IsBussy)
            {
                builder.OpenComponent<BussyIndicator>(1);
                builder.CloseComponent();
                return;
            }

            // Method groups convert to RenderFragment, so each section is built by its own method
            // with its own sequence numbers starting at 0.
            RenderFragment datos = BuildDatosProducto;
            builder.OpenComponent<DxFormLayout>(2);
            builder.AddAttribute(3, "CaptionPosition", CaptionPosition.Horizontal);
            builder.AddAttribute(4, "CssClass", "w-100");
            builder.AddAttribute(5, "ChildContent", datos);
            builder.CloseComponent();

            RenderFragment acciones = BuildAcciones;
            builder.OpenComponent<DxFormLayout>(6);
            builder.AddAttribute(7, "ChildContent", acciones);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two items side by side from the medium breakpoint (6 of 12 columns each), stacked at
        /// small widths (12 columns).
        /// </summary>
        private void BuildDatosProducto(RenderTreeBuilder builder)
        {
            // The template's context argument is ignored; the lambda just returns the combo box
            // fragment.
            RenderFragment<object> productoTemplate = context => BuildProductoComboBox;
            builder.OpenComponent<DxFormLayoutItem>(0);
            builder.AddAttribute(1, "Caption", "Productos");
            builder.AddAttribute(2, "ColSpanMd", 6);
            builder.AddAttribute(3, "ColSpanSm", 12);
            builder.AddAttribute(4, "Template", productoTemplate);
            builder.CloseComponent();

            RenderFragment<object> nombreTemplate = context => BuildNombreTextBox;
            builder.OpenComponent<DxFormLayoutItem>(5);
            builder.AddAttribute(6, "Caption", "Nombre del producto");
            builder.AddAttribute(7, "ColSpanMd", 6);
            builder.AddAttribute(8, "ColSpanSm", 12);
            builder.AddAttribute(9, "Template", nombreTemplate);
            builder.CloseComponent();
        }

        private void BuildProductoComboBox(RenderTreeBuilder builder)
        {
            // Value, ValueChanged and ValueExpression together are what @bind-Value would
            // generate, so the combo box reads and writes MasterRecord.
            Expression<Func<EntityInfo>> masterRecordExpression = () => MasterRecord;
            builder.OpenComponent<DxComboBox<EntityInfo, EntityInfo>>(0);
            // Items are the EntityInfo objects in Productos, shown by their Nombre property and
            // filtered by substring match.
            builder.AddAttribute(1, "Data", Productos);
            builder.AddAttribute(2, "FilteringMode", DataGridFilteringMode.Contains);
            builder.AddAttribute(3, "NullText", "Seleccione un producto");
            builder.AddAttribute(4, "TextFieldName", "Nombre");
            builder.AddAttribute(5, "Value", MasterRecord);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<EntityInfo>(this, (EntityInfo value) => { MasterRecord = value; }));
            builder.AddAttribute(7, "ValueExpression", masterRecordExpression);
            builder.CloseComponent();
        }

        private void BuildNombreTextBox(RenderTreeBuilder builder)
        {
            // Text, TextChanged and TextExpression form the two-way binding to NombreProducto.
            Expression<Func<string>> nombreExpression = () => NombreProducto;
            builder.OpenComponent<DxTextBox>(0);
            builder.AddAttribute(1, "NullText", "Digite el nombre del producto");
            builder.AddAttribute(2, "Text", NombreProducto);
            builder.AddAttribute(3, "TextChanged", EventCallback.Factory.Create<string>(this, (string value) => { NombreProducto = value; }));
            builder.AddAttribute(4, "TextExpression", nombreExpression);
            builder.CloseComponent();
        }

        private void BuildAcciones(RenderTreeBuilder builder)
        {
            RenderFragment<object> botonTemplate = context => BuildBotonCopiar;
            builder.OpenComponent<DxFormLayoutItem>(0);
            builder.AddAttribute(1, "Template", botonTemplate);
            builder.CloseComponent();
        }

        private void BuildBotonCopiar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxButton>(0);
            builder.AddAttribute(1, "Text", "Copiar producto");
            builder.AddAttribute(2, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CopiarProducto));
            builder.AddAttribute(3, "IconCssClass", "fas fa-copy button-icon");
            // Needs both a positive RecordId and a non-empty name; for RecordId 5 and an empty
            // name the button stays disabled.
            builder.AddAttribute(4, "Enabled", RecordId > 0 && !string.IsNullOrEmpty(NombreProducto));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Page that shows a package's definition; the second route carries the package id and the
    /// workflow id as integers.
    /// </summary>
    [Route("/DefinicionPaquetes")]
    [Route("/DefinicionPaquetes/{RecordId:int}/{WorkflowId:int}")]
    public class DefinicionPaquetes : PaginaWorkflowBase<DefinicionPaquetes>
    {
        /// <summary>
        /// Backing field compared in the setter, and read directly by GetWorkflows to tell whether
        /// a workflow is already chosen.
        /// </summary>
        private EntityInfo _workflow;
        public EntityInfo Workflow
        {
            get => _workflow;
            // Runs only when the new value differs by !=; it marks the page busy and copies ids
            // back: for master record 3 and workflow 7, RecordId becomes 3 and WorkflowId 7, and a
            // null on either side gives 0.
            set
            {
                if (_workflow != value)
                {
                    Logger.LogTrace("DefinicionPaquetes.Workflow changed from {oldValue} to {newValue}", _workflow, value);
                    _workflow = value;
                    IsBussy = true;

                    RecordId = MasterRecord?.RecordId ?? 0;
                    WorkflowId = _workflow?.RecordId ?? 0;

                    StateHasChanged();
                }
            }
        }

        protected List<EntityInfo> Paquetes { get; set; }
        protected List<EntityInfo> Workflows { get; set; }
        /// <summary>
        /// Plan rows for the selected package's products, reloaded on every master record change.
        /// </summary>
        protected List<ProductoPlan> ProductosPlanes { get; set; }
        /// <summary>
        /// One entry per element of ProductosPlanes, in the same order, so index i of both lists
        /// refers to the same product.
        /// </summary>
        protected List<PlanInfo> PlanInfos { get; set; }

        /// <summary>
        /// GetWorkflows(false) reloads workflows for the new package while keeping any current
        /// choice; then a plan is picked for each product, and finally the first workflow becomes
        /// the selection.
        /// </summary>
        protected override void MasterRecordChanged()
        {
            GetWorkflows(false);
            ProductosPlanes = ValvitoService.GetProductosPlanes(MasterRecord.RecordId);
            PlanInfos = new List<PlanInfo>();

            foreach (var producto in ProductosPlanes)
            {
                var plans = producto.PlanInfos;
                // A product with exactly one plan contributes that plan; with zero or two plans it
                // contributes new PlanInfo(0, null), keeping the lists aligned.
                var plan = plans.Count == 1 ? plans.FirstOrDefault() : new PlanInfo(0, null);
                PlanInfos.Add(plan);
            }

            // An empty workflow list yields null here, which through the setter sets WorkflowId to
            // 0.
            Workflow = Workflows.FirstOrDefault();
        }

        /// <summary>
        /// The master record must be set before GetWorkflows(true), because the workflow query is
        /// made for MasterRecord.
        /// </summary>
        protected override void SetupData(bool initDataSource)
        {
            if (initDataSource)
            {
                Logger.LogTrace("Obteniendo lista de paquetes");
                Paquetes = ValvitoService.GetPaquetes();
            }

            if (RecordId > 0)
            {
                Logger.LogTrace("SetupData; RecordId={RecordId}; WorkflowId={WorkflowId}", RecordId, WorkflowId);
                SetMasterRecord(Paquetes.FirstOrDefault(x => x.RecordId == RecordId));

                GetWorkflows(true);
            }
        }

        /// <summary>
        /// The query gets the current WorkflowId; afterwards a positive WorkflowId picks the
        /// matching workflow when none is chosen yet or when updateRecords is true.
        /// </summary>
        private void GetWorkflows(bool updateRecords)
        {
            Workflows = ValvitoService.GetWorkflows(MasterRecord, WorkflowId, true);
            if (WorkflowId > 0 && (_workflow == null || updateRecords))
            {
                // If no workflow has that id the result is null. When a workflow was chosen, the
                // setter then resets WorkflowId to 0; when _workflow is already null, the setter
                // sees no change and WorkflowId stays.
                Workflow = Workflows.FirstOrDefault(x =>  x.RecordId == WorkflowId);
            }
        }

        protected void CopiarPaquete()
        {
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sections render in order: package selection, the data group, then the copy popup,
            // which is always in the tree and shown through ShowCopiarPopup.
            builder.AddMarkupContent(0, "<h3>Definición de paquetes</h3>\r\n\r\n");

            RenderFragment seleccion = BuildSeleccionPaquete;
            builder.OpenComponent<DxFormLayout>(1);
            builder.AddAttribute(2, "CaptionPosition", CaptionPosition.Horizontal);
            builder.AddAttribute(3, "CssClass", "w-100");
            builder.AddAttribute(4, "ChildContent", seleccion);
            builder.CloseComponent();

            RenderFragment datos = BuildDatosPaquete;
            builder.OpenComponent<DxFormLayout>(5);
            builder.AddAttribute(6, "CaptionPosition", CaptionPosition.Horizontal);
            builder.AddAttribute(7, "CssClass", "w-100");
            builder.AddAttribute(8, "ChildContent", datos);
            builder.CloseComponent();

            // The popup receives the package id and name (null with no selection); ShowPopup and
            // Copied are bound two-way so the popup can close itself and report a copy.
            builder.OpenComponent<CopiarPopup>(9);
            builder.AddAttribute(10, "RecordId", RecordId);
            builder.AddAttribute(11, "Origen", MasterRecord?.Nombre);
            builder.AddAttribute(12, "Entity", Entity.Paquete);
            builder.AddAttribute(13, "ShowPopup", ShowCopiarPopup);
            builder.AddAttribute(14, "ShowPopupChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { ShowCopiarPopup = value; }));
            builder.AddAttribute(15, "Copied", Copied);
            builder.AddAttribute(16, "CopiedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { Copied = value; }));
            builder.CloseComponent();
        }

        private void BuildSeleccionPaquete(RenderTreeBuilder builder)
        {
            RenderFragment<object> paqueteTemplate = context => BuildPaqueteStack;
            builder.OpenComponent<DxFormLayoutItem>(0);
            builder.AddAttribute(1, "Caption", "Paquete");
            builder.AddAttribute(2, "ColSpanMd", 6);
            builder.AddAttribute(3, "ColSpanSm", 12);
            builder.AddAttribute(4, "Template", paqueteTemplate);
            builder.CloseComponent();
        }

        private void BuildPaqueteStack(RenderTreeBuilder builder)
        {
            RenderFragment items = BuildPaqueteStackItems;
            builder.OpenComponent<DxStackLayout>(0);
            builder.AddAttribute(1, "Items", items);
            builder.CloseComponent();
        }

        /// <summary>
        /// Three stack items: the combo box, a fixed 3px gap, and a 32px slot holding the copy
        /// button.
        /// </summary>
        private void BuildPaqueteStackItems(RenderTreeBuilder builder)
        {
            RenderFragment comboBox = BuildPaqueteComboBox;
            builder.OpenComponent<DxStackLayoutItem>(0);
            builder.AddAttribute(1, "Template", comboBox);
            builder.CloseComponent();

            builder.OpenComponent<DxStackLayoutItem>(2);
            builder.AddAttribute(3, "Length", "3px");
            builder.CloseComponent();

            RenderFragment boton = BuildBotonCopiar;
            builder.OpenComponent<DxStackLayoutItem>(4);
            builder.AddAttribute(5, "Length", "32px");
            builder.AddAttribute(6, "Template", boton);
            builder.CloseComponent();
        }

        private void BuildPaqueteComboBox(RenderTreeBuilder builder)
        {
            Expression<Func<EntityInfo>> masterRecordExpression = () => MasterRecord;
            builder.OpenComponent<DxComboBox<EntityInfo, EntityInfo>>(0);
            builder.AddAttribute(1, "Data", Paquetes);
            builder.AddAttribute(2, "FilteringMode", DataGridFilteringMode.Contains);
            builder.AddAttribute(3, "NullText", "Seleccione un paquete");
            builder.AddAttribute(4, "TextFieldName", "Nombre");
            builder.AddAttribute(5, "Value", MasterRecord);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<EntityInfo>(this, (EntityInfo value) => { MasterRecord = value; }));
            builder.AddAttribute(7, "ValueExpression", masterRecordExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Only opens the popup; the button has no text, just an icon and a title tooltip, and is
        /// enabled once a package is selected.
        /// </summary>
        private void BuildBotonCopiar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxButton>(0);
            builder.AddAttribute(1, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowCopiarPopup = true; }));
            builder.AddAttribute(2, "title", "Copiar paquete");
            builder.AddAttribute(3, "IconCssClass", "fas fa-copy med-button-icon");
            builder.AddAttribute(4, "Enabled", MasterRecord != null);
            builder.CloseComponent();
        }

        private void BuildDatosPaquete(RenderTreeBuilder builder)
        {
            RenderFragment contenido = BuildArbolPaquete;
            builder.OpenComponent<DxFormLayoutGroup>(0);
            builder.AddAttribute(1, "Caption", "Datos");
            builder.AddAttribute(2, "ColSpanMd", 12);
            builder.AddAttribute(3, "ChildContent", contenido);
            builder.CloseComponent();
        }

        private void BuildArbolPaquete(RenderTreeBuilder builder)
        {
            RenderFragment<object> arbolTemplate = formLayout => BuildValoresCompartidos;
            builder.OpenComponent<DxFormLayoutItem>(0);
            builder.AddAttribute(1, "ColSpanMd", 12);
            builder.AddAttribute(2, "Template", arbolTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Nests three cascading values around the tree view, with Expanded outermost, then
        /// MasterRecord, then WorkflowId; descendants pick up each one by its type.
        /// </summary>
        private void BuildValoresCompartidos(RenderTreeBuilder builder)
        {
            RenderFragment arbol = BuildEntityTreeView;
            RenderFragment conWorkflow = inner => AddCascadingValue(inner, WorkflowId, arbol);
            RenderFragment conMasterRecord = inner => AddCascadingValue(inner, MasterRecord, conWorkflow);
            AddCascadingValue(builder, Expanded, conMasterRecord);
        }

        /// <summary>
        /// Generic so that each value cascades as a CascadingValue of its own type; sequence
        /// numbers restart at 0 because each call builds inside its own fragment.
        /// </summary>
        private static void AddCascadingValue<TValue>(RenderTreeBuilder builder, TValue value, RenderFragment childContent)
        {
            builder.OpenComponent<CascadingValue<TValue>>(0);
            builder.AddAttribute(1, "Value", value);
            builder.AddAttribute(2, "ChildContent", childContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// While busy, the indicator replaces the tree; otherwise the tree shows MasterRecord and
        /// its instance is captured into EntityTreeView after rendering.
        /// </summary>
        private void BuildEntityTreeView(RenderTreeBuilder builder)
        {
            if (IsBussy)
            {
                builder.OpenComponent<BussyIndicator>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<EntityTreeView>(1);
            builder.AddAttribute(2, "EntityInfo", MasterRecord);
            builder.AddComponentReferenceCapture(3, reference => EntityTreeView = (EntityTreeView)reference);
            builder.CloseComponent();
        }
    }
}
