/*
 * Page component for defining a reference table: the user types a table name, builds a list of
 * column rows in a DevExpress grid through a popup edit form, and sends the name and rows to
 * ValvitoService in one call. BuildRenderTree, BuildGrid, BuildColumns, BuildEditForm and
 * BuildEditFormItems build all of the markup by hand, and they all read the same component state:
 * Nombre, Data, the current row edit context and ResultMessage. A row edit begins when the grid
 * calls OnRowEditStarting, which creates the edit context that the popup form binds to. It ends
 * either in OnCancelEdit or in HandleValidSubmit, which checks for a duplicate field name before
 * copying the edited values into Data. Grid operations rely on the Grid reference captured during
 * rendering, so they only work after the first render.
 */
using DevExpress.Blazor;
using Kernel.Helpers.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PruebaConcepto.Models;
using PruebaConcepto.Services;
using PruebaConcepto.Shared;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace PruebaConcepto.Pages.TablasReferencia;

[Route("/CrearTablaReferencia")]
public class CrearTablaReferencia : ComponentBase
{
    
    /// <summary>
    /// Holds the row being edited in the popup. OnRowEditStarting creates it and OnCancelEdit sets
    /// it back to null. The edit form items dereference it without a null check, so the popup form
    /// must only render after OnRowEditStarting has run.
    /// </summary>
    protected FormEditContext EditContext;   //Contexto de edicion actual
    

    /// <summary>
    /// Manejador de errores proveniente del componente MainLayout donde esta definido el componente ErrorHandler. Es el mecanismo mediante el 
    /// cual es posible visualizar los mensajes en el componente
    /// </summary>
    /// <returns></returns>
    [CascadingParameter] public ErrorHandler ErrorHandler { get; set; }

    /// <summary>
    /// Servicio para el accceso a la informacion y procesamiento en las capas inferiores
    /// </summary>
    [Inject] public ValvitoService ValvitoService { get; set; }

    /// <summary>
    /// Componente DevExpress Blazor DataGrid para la definicion de la tabla
    /// </summary>
    protected DxDataGrid<FilaTabla> Grid { get; set; }

    /// <summary>
    /// Datos a ser mostrados el el DataGrid
    /// </summary>
    protected List<FilaTabla> Data { get; set; } = new List<FilaTabla>();

    /// <summary>
    /// Nombre de la tabla de referencia
    /// </summary>
    [Required(ErrorMessage = "El nombre de la tabla es obligatoria")]
    [StringLength(100, MinimumLength = 4, ErrorMessage = "El nombre de la tabla debe tener entre 4 y 250 caracteres.")]
    public string Nombre { get; set; }

    /// <summary>
    /// Mensaje normal a ser desplegado en el proceso de validación
    /// </summary>
    public string ResultMessage { get; set; }

    /// <summary>
    /// Contexto de la forma con la que se crea la tabla a partir de las filas definidas
    /// </summary>
    protected EditContext EditFormContext { get; set; }

    /// <summary>
    /// Tipos de datos soportados por el sistema para la definicion de los campos de una tabla de referencia
    /// </summary>
    protected List<TipoColumna> TiposColumna => Enum.GetValues<TipoColumna>().ToList();


    /// <summary>
    /// Permite determinar si se puede agregar un item al DataGrid. Requiere de un nombre suministrado a la tabla
    /// </summary>
    /// <returns></returns>
    protected bool CanAddItems => !string.IsNullOrEmpty(Nombre);

    /// <summary>
    /// Permite determinar si el DataGrid contiene datos a ser almacenados. Requiere de un nommbre suministrado a la tabla
    /// </summary>
    /// <returns></returns>
    protected bool CanSaveData => CanAddItems && Data.Count > 0;

    //Datos de la fila que esta en edicion
    protected void OnRowEditStarting(FilaTabla dataItem) => this.EditContext =
        new FormEditContext(dataItem, Data.Count > 0 ? Data.Max(x => x.FilaTablaId) + 1 : 1);

    //Metodo que captura la cancelacion de edicion del Item
    protected async Task OnCancelEdit()
    {
        // The grid closes the popup before the edit context is dropped; the next edit gets a fresh
        // context from OnRowEditStarting.
        await Grid.CancelRowEdit();
        this.EditContext = null;
    }

    //Metodo que captura aquellos eventos en los que el resultado de la edicion del Item es invalido
    protected Task HandleInvalidSubmit(EditContext editFormContext)
    {
        // Only hooks up validation-change feedback and clears ResultMessage. Data is not touched,
        // so an invalid form leaves the popup open showing the validator's messages.
        this.CheckEditContext(editFormContext);
        return Task.CompletedTask;
    }

    //Metodo que captura aquellos eventos en los que el resultado de la edicion del Item es satisfactorio
    protected async Task HandleValidSubmit(EditContext editFormContext)
    {
        // Subscribes to the form's validation changes on first use and clears the previous
        // message. Then the duplicate-name check runs; when it fails, the early return keeps the
        // popup open with ResultMessage shown in the form.
        this.CheckEditContext(editFormContext);
        if (!this.IsValidRow())
            return;
        // Moves the values the form bound on the edit context into its DataItem. The names
        // DataItem and StateHasChanged are passed to the CopyObjectProperties extension after the
        // source object.
        this.EditContext.DataItem.CopyObjectProperties(this.EditContext, "DataItem", "StateHasChanged");
        // A new row's DataItem is added to Data as is. For an existing row, the matching row is
        // found by FilaTablaId and updated in place; when no row has that id, nothing is written.
        if (this.EditContext.IsNewRow)
        {
            this.Data.Add(this.EditContext.DataItem);
        }
        else
        {
            var rowToEdit = this.Data.FirstOrDefault(x => x.FilaTablaId == this.EditContext.FilaTablaId);
            if (rowToEdit != null)
            {
                rowToEdit.CopyObjectProperties(this.EditContext.DataItem);
            }
        }
        // CancelRowEdit closes the popup after the values are already stored, and Refresh makes
        // the grid show the changed Data.
        await Grid.CancelRowEdit();
        await Grid.Refresh();
    }

    //Metodo que valida una fila determinada de la tabla DataGrid
    private bool IsValidRow()
    {
        bool result = false;
        this.ResultMessage = string.Empty;
        // Field names must be unique in Data because the grid uses Nombre as its key field. For a
        // new row, every existing row counts. For an edit, the row with the same FilaTablaId is
        // skipped, so keeping its own name passes. Example: rows Id (1) and Codigo (2); renaming
        // row 2 to Id fails with the message, while keeping Codigo passes. The comparison is
        // exact, case-sensitive string equality, so "id" and "Id" do not clash.
        if (this.Data.Any(x => (this.EditContext.IsNewRow || x.FilaTablaId != this.EditContext.FilaTablaId) && x.Nombre == this.EditContext.Nombre))
        {
            this.ResultMessage = "Ya existe un campo con el nombre " + this.EditContext.Nombre;
        }
        else
        {
            result = true;
        }

        return result;
    }

    //Metodo que lanza el evento de eliminacion de una fila en particular en el grid
    protected async Task OnRowRemovingAsync(FilaTabla dataItem)
    {
        // Removes the first item in Data equal to the clicked row, then refreshes the grid so the
        // row disappears; no confirmation is asked.
        this.Data.Remove(dataItem);
        await Grid.Refresh();
    }

    //Metodo que lanza el evento de habilitacion de edicion de una fila en particular en el grid
    protected void OnRowClick(DataGridRowClickEventArgs<FilaTabla> args)
    {
        // For a click event, Detail carries the click count, so a value of 2 means the second
        // click of a double-click opens the popup editor for that row.
        if (args.MouseEventArgs.Detail == 2)
            Grid.StartRowEdit(args.DataItem);
    }

    //Metodo que crea una tabla de referencia a partir del nombre suministrado y con los datos seleccionados en el DataGrid
    protected void CreateTable()
    {
        try
        {
            // The name and rows go to the service in one call. The fields are reset only if the
            // call returns without throwing, so a failure keeps what the user entered.
            this.ValvitoService.CrearTablaReferencia(this.Nombre, this.Data);
            this.Nombre = string.Empty;
            // A new list replaces Data rather than clearing the old one, and the grid receives it
            // through its Data attribute on the next render.
            this.Data = new List<FilaTabla>();
            Grid.Refresh();
        }
        catch (Exception ex)
        {
            // Any exception from the service is shown through the cascaded ErrorHandler, using the
            // exception message and a fixed title.
            ErrorHandler.ProcessError(ex.Message, "Error en el proceso");
        }

    }

    //Metodo que verifica el contexto de la forma para determinar cambios de validacion. Cuando cambia evento OnValidationStateChanged es disparado
    private void CheckEditContext(EditContext editContext)
    {
        this.ResultMessage = "";

        // Subscription happens only the first time a form context arrives. Later calls keep the
        // stored context and only clear ResultMessage, so the handler is attached at most once.
        if (this.EditFormContext == null)
        {
            this.EditFormContext = editContext;
            this.EditFormContext.OnValidationStateChanged += this.OnValidationStateChanged;
        }
    }

    //Metodo que da feedback a partir de la invocacion del evento de cambios de validacion
    void OnValidationStateChanged(object sender, ValidationStateChangedEventArgs e)
    {
        // Any change in the form's validation state clears the duplicate-name message and
        // re-renders the component, so a stale message does not linger after the user edits a
        // field.
        this.ResultMessage = "";
        StateHasChanged();
    }

    //Construccion de la pagina: nombre de la tabla, DataGrid con los campos y boton de creacion
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers in this builder (0 to 9) are distinct across the three form layouts.
        // Each nested RenderFragment lambda gets its own builder and starts again at 0.
        builder.AddMarkupContent(0, "<h3>Crear tablas de referencia</h3>\r\n\r\n");

        builder.OpenComponent<DxFormLayout>(1);
        builder.AddAttribute(2, "CssClass", "w-100");
        builder.AddAttribute(3, "CaptionPosition", CaptionPosition.Horizontal);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<DxFormLayoutItem>(0);
            layout.AddAttribute(1, "Caption", "Nombre");
            layout.AddAttribute(2, "ColSpanMd", 12);
            layout.AddAttribute(3, "Template", (RenderFragment<object>)(context => item =>
            {
                item.OpenComponent<DxTextBox>(0);
                item.AddAttribute(1, "autocomplete", "on");
                item.AddAttribute(2, "maxlength", "100");
                item.AddAttribute(3, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                item.AddAttribute(4, "NullText", "Nombre de la tabla");
                // Two-way binding: Text shows Nombre and TextChanged writes it back. The re-render
                // after the callback updates CanAddItems and CanSaveData, which control the
                // command column and the create button.
                item.AddAttribute(5, "Text", Nombre);
                item.AddAttribute(6, "TextChanged", EventCallback.Factory.Create<string>(this, value => Nombre = value));
                item.AddAttribute(7, "TextExpression", (Expression<Func<string>>)(() => Nombre));
                item.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<DxFormLayout>(5);
        builder.AddAttribute(6, "CssClass", "overflow-auto");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<DxFormLayoutItem>(0);
            layout.AddAttribute(1, "ColSpanMd", 12);
            // The grid is rendered by BuildGrid inside this layout item; the template context is
            // not used.
            layout.AddAttribute(2, "Template", (RenderFragment<object>)(context => BuildGrid));
            layout.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<DxFormLayout>(8);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<DxFormLayoutItem>(0);
            layout.AddAttribute(1, "Template", (RenderFragment<object>)(context => item =>
            {
                item.OpenComponent<DxButton>(0);
                item.AddAttribute(1, "Text", "Crear tabla");
                item.AddAttribute(2, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CreateTable));
                item.AddAttribute(3, "IconCssClass", "fas fa-plus button-icon");
                item.AddAttribute(4, "Title", "Crear la tabla de referencia con los datos especificados");
                // The button stays disabled until a name is set and at least one row exists; for
                // example, Nombre "Pais" with no rows gives false.
                item.AddAttribute(5, "Enabled", CanSaveData);
                item.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    //DataGrid con la definicion de los campos de la tabla
    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxDataGrid<FilaTabla>>(0);
        builder.AddAttribute(1, "Data", Data);
        builder.AddAttribute(2, "PageSize", 20);
        builder.AddAttribute(3, "CssClass", "GridCssClass");
        builder.AddAttribute(4, "ShowFilterRow", false);
        // Both grid hooks run OnRowEditStarting before the popup shows, so EditContext exists when
        // the edit form renders. Inserts pass null as the data item.
        builder.AddAttribute(5, "RowEditStart", new Action<FilaTabla>(dataItem => OnRowEditStarting(dataItem)));
        builder.AddAttribute(6, "RowInsertStart", new Action(() => OnRowEditStarting(null)));
        builder.AddAttribute(7, "RowClick", new Action<DataGridRowClickEventArgs<FilaTabla>>(OnRowClick));
        // The ?? operator binds tighter than ?:, so a new-row context gives "Adicionar campo",
        // while an edit or a missing context gives "Editar campo".
        builder.AddAttribute(8, "PopupEditFormHeaderText", (EditContext?.IsNewRow ?? false ? "Adicionar" : "Editar") + " campo");
        builder.AddAttribute(9, "HorizontalScrollBarMode", ScrollBarMode.Auto);
        builder.AddAttribute(10, "VerticalScrollBarMode", ScrollBarMode.Auto);
        // The pager appears only past one page: PageSize is 20, so 20 rows show no pager and 21
        // rows show it.
        builder.AddAttribute(11, "ShowPager", Data.Count > 20);
        builder.AddAttribute(12, "SelectionMode", DataGridSelectionMode.None);
        builder.AddAttribute(13, "VerticalScrollableHeight", 400);
        builder.AddAttribute(14, "PagerNavigationMode", PagerNavigationMode.Auto);
        // Rows are keyed by Nombre, which IsValidRow keeps unique within Data.
        builder.AddAttribute(15, "KeyFieldName", "Nombre");
        builder.AddAttribute(16, "ColumnResizeMode", DataGridColumnResizeMode.Component);
        builder.AddAttribute(17, "EditMode", DataGridEditMode.PopupEditForm);
        builder.AddAttribute(18, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(19, "EditFormTemplate", (RenderFragment<FilaTabla>)(row => BuildEditForm));
        // Grid is null until this capture runs during the first render, and every method that
        // calls Grid depends on it.
        builder.AddComponentReferenceCapture(20, grid => Grid = (DxDataGrid<FilaTabla>)grid);
        builder.CloseComponent();
    }

    //Columnas del DataGrid
    private void BuildColumns(RenderTreeBuilder builder)
    {
        // The command column, with its add, edit and delete links, is rendered only once a table
        // name is given or rows already exist. Otherwise the grid shows only the data columns.
        if (CanAddItems || Data.Count > 0)
        {
            builder.OpenComponent<DxDataGridCommandColumn>(0);
            builder.AddAttribute(1, "Width", "50px");
            builder.AddAttribute(2, "FixedStyle", DataGridFixedStyle.None);
            builder.AddAttribute(3, "HeaderCellTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(0, "a");
                header.AddAttribute(1, "class", "oi oi-plus");
                header.AddAttribute(2, "title", "Agregar una nueva fila");
                // The header link starts an edit with a null data item, the same value the
                // RowInsertStart hook passes for a new row. The javascript:void(0) href keeps the
                // anchor from navigating.
                header.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Grid.StartRowEdit(null)));
                header.AddAttribute(4, "href", "javascript:void(0);");
                header.CloseElement();
            }));
            builder.AddAttribute(4, "CellTemplate", (RenderFragment<object>)(context => cell =>
            {
                // The row is captured per cell, so each link's callback acts on its own row.
                var dataItem = (FilaTabla)context;
                cell.OpenElement(0, "a");
                cell.AddAttribute(1, "class", "fas fa-pencil-alt");
                cell.AddAttribute(2, "style", "padding-right: 5px");
                cell.AddAttribute(3, "title", "Editar fila");
                cell.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Grid.StartRowEdit(dataItem)));
                cell.AddAttribute(5, "href", "javascript:void(0);");
                cell.CloseElement();
                cell.OpenElement(6, "a");
                cell.AddAttribute(7, "class", "fas fa-times");
                cell.AddAttribute(8, "title", "Eliminar fila");
                // Delete goes through OnRowRemovingAsync, which removes the row from Data directly
                // and refreshes the grid.
                cell.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRowRemovingAsync(dataItem)));
                cell.AddAttribute(10, "href", "javascript:void(0);");
                cell.CloseElement();
            }));
            builder.CloseComponent();
        }

        // The data columns are always rendered. Their sequence numbers start at 5, so they never
        // share numbers with the conditional command column (0 to 4).
        builder.OpenComponent<DxDataGridColumn>(5);
        builder.AddAttribute(6, "Field", "Nombre");
        builder.AddAttribute(7, "Caption", "Nombre del campo");
        builder.CloseComponent();

        builder.OpenComponent<DxDataGridColumn>(8);
        builder.AddAttribute(9, "Field", "Descripcion");
        builder.AddAttribute(10, "Caption", "Descripcion del campo");
        builder.CloseComponent();

        builder.OpenComponent<DxDataGridComboBoxColumn<TipoColumna>>(11);
        builder.AddAttribute(12, "Field", "TipoColumna");
        builder.AddAttribute(13, "Caption", "Tipo de dato");
        builder.AddAttribute(14, "Data", TiposColumna);
        builder.CloseComponent();

        builder.OpenComponent<DxDataGridSpinEditColumn>(15);
        builder.AddAttribute(16, "Field", "Longitud");
        builder.AddAttribute(17, "DisplayTemplate", (RenderFragment<object>)(context => cell =>
        {
            var fila = (FilaTabla)context;
            cell.OpenElement(0, "div");
            // The length is shown only for Texto columns: -1 shows "Max", any other value shows
            // the number (50 shows "50"), and other types show an empty cell. The object cast
            // gives both branches of the inner conditional a common type.
            cell.AddContent(1, fila.TipoColumna == TipoColumna.Texto ? (fila.Longitud == -1 ? "Max" : (object)fila.Longitud) : "");
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<DxDataGridCheckBoxColumn>(18);
        builder.AddAttribute(19, "Field", "PermitirNulos");
        builder.AddAttribute(20, "Caption", "Permitir nulos");
        builder.AddAttribute(21, "Width", "150px");
        builder.CloseComponent();
    }

    //Forma de edicion de una fila del DataGrid
    private void BuildEditForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        // The row edit context is the form's model, so the DataAnnotationsValidator below
        // validates it. The submit handlers receive the form's Blazor EditContext, which
        // CheckEditContext stores in EditFormContext.
        builder.AddAttribute(1, "Model", EditContext);
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
        builder.AddAttribute(3, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(formContext => form =>
        {
            form.OpenComponent<DataAnnotationsValidator>(0);
            form.CloseComponent();
            form.OpenComponent<DxFormLayout>(1);
            form.AddAttribute(2, "CaptionPosition", CaptionPosition.Horizontal);
            form.AddAttribute(3, "CssClass", "w-100");
            form.AddAttribute(4, "ChildContent", (RenderFragment)BuildEditFormItems);
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }

    //Elementos de la forma de edicion de una fila
    private void BuildEditFormItems(RenderTreeBuilder layout)
    {
        layout.OpenComponent<DxFormLayoutItem>(0);
        layout.AddAttribute(1, "Caption", "Nombre del campo");
        layout.AddAttribute(2, "ColSpanMd", 12);
        layout.AddAttribute(3, "Template", (RenderFragment<object>)(context => item =>
        {
            item.OpenComponent<DxTextBox>(0);
            item.AddAttribute(1, "autocomplete", "on");
            item.AddAttribute(2, "maxlength", "100");
            item.AddAttribute(3, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            item.AddAttribute(4, "NullText", "Nombre breve del campo");
            item.AddAttribute(5, "Text", EditContext.Nombre);
            item.AddAttribute(6, "TextChanged", EventCallback.Factory.Create<string>(this, value => EditContext.Nombre = value));
            item.AddAttribute(7, "TextExpression", (Expression<Func<string>>)(() => EditContext.Nombre));
            item.CloseComponent();
        }));
        layout.CloseComponent();

        layout.OpenComponent<DxFormLayoutItem>(4);
        layout.AddAttribute(5, "Caption", "Descripción del campo");
        layout.AddAttribute(6, "ColSpanMd", 12);
        layout.AddAttribute(7, "Template", (RenderFragment<object>)(context => item =>
        {
            item.OpenComponent<DxMemo>(0);
            item.AddAttribute(1, "Rows", 3);
            item.AddAttribute(2, "autocomplete", "on");
            item.AddAttribute(3, "maxlength", "250");
            item.AddAttribute(4, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            item.AddAttribute(5, "NullText", "Descripción detallada del campo");
            item.AddAttribute(6, "Text", EditContext.Descripcion);
            item.AddAttribute(7, "TextChanged", EventCallback.Factory.Create<string>(this, value => EditContext.Descripcion = value));
            item.AddAttribute(8, "TextExpression", (Expression<Func<string>>)(() => EditContext.Descripcion));
            item.CloseComponent();
        }));
        layout.CloseComponent();

        layout.OpenComponent<DxFormLayoutItem>(8);
        layout.AddAttribute(9, "Caption", "Tipo de dato");
        layout.AddAttribute(10, "ColSpanMd", 4);
        layout.AddAttribute(11, "Template", (RenderFragment<object>)(context => item =>
        {
            item.OpenComponent<DxComboBox<TipoColumna, TipoColumna>>(0);
            item.AddAttribute(1, "Data", TiposColumna);
            item.AddAttribute(2, "FilteringMode", DataGridFilteringMode.StartsWith);
            item.AddAttribute(3, "Value", EditContext.TipoColumna);
            item.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<TipoColumna>(this, value => EditContext.TipoColumna = value));
            item.AddAttribute(5, "ValueExpression", (Expression<Func<TipoColumna>>)(() => EditContext.TipoColumna));
            item.CloseComponent();
        }));
        layout.CloseComponent();

        layout.OpenComponent<DxFormLayoutItem>(12);
        layout.AddAttribute(13, "Caption", "Longitud");
        layout.AddAttribute(14, "ColSpanMd", 4);
        // The length input is shown only for Texto. Choosing a type re-renders through the
        // ValueChanged callback, so the item appears or hides at once.
        layout.AddAttribute(15, "Visible", EditContext.TipoColumna == TipoColumna.Texto);
        layout.AddAttribute(16, "Template", (RenderFragment<object>)(context => item =>
        {
            item.OpenComponent<DxSpinEdit<int>>(0);
            item.AddAttribute(1, "ShowSpinButtons", false);
            item.AddAttribute(2, "Value", EditContext.Longitud);
            item.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<int>(this, value => EditContext.Longitud = value));
            item.AddAttribute(4, "ValueExpression", (Expression<Func<int>>)(() => EditContext.Longitud));
            item.CloseComponent();
        }));
        layout.CloseComponent();

        layout.OpenComponent<DxFormLayoutItem>(17);
        layout.AddAttribute(18, "Caption", "Permitir nulos");
        layout.AddAttribute(19, "ColSpanMd", 4);
        layout.AddAttribute(20, "Template", (RenderFragment<object>)(context => item =>
        {
            item.OpenComponent<DxCheckBox<bool>>(0);
            item.AddAttribute(1, "Checked", EditContext.PermitirNulos);
            item.AddAttribute(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => EditContext.PermitirNulos = value));
            item.AddAttribute(3, "CheckedExpression", (Expression<Func<bool>>)(() => EditContext.PermitirNulos));
            item.CloseComponent();
        }));
        layout.CloseComponent();

        layout.OpenComponent<DxFormLayoutItem>(21);
        layout.AddAttribute(22, "ColSpanMd", 12);
        layout.AddAttribute(23, "ChildContent", (RenderFragment<object>)(context => item =>
        {
            // The duplicate-name message from IsValidRow uses the same list classes as validation
            // messages and appears above the ValidationSummary of data-annotation errors.
            if (!string.IsNullOrEmpty(ResultMessage))
            {
                item.OpenElement(0, "ul");
                item.AddAttribute(1, "class", "validation-errors");
                item.OpenElement(2, "li");
                item.AddAttribute(3, "class", "validation-message");
                item.AddContent(4, ResultMessage);
                item.CloseElement();
                item.CloseElement();
            }
            item.OpenComponent<ValidationSummary>(5);
            item.CloseComponent();
        }));
        layout.CloseComponent();

        layout.OpenComponent<DxFormLayoutItem>(24);
        layout.AddAttribute(25, "ColSpanMd", 12);
        layout.AddAttribute(26, "ChildContent", (RenderFragment<object>)(context => item =>
        {
            item.OpenElement(0, "div");
            item.AddAttribute(1, "class", "text-right");
            item.OpenComponent<DxButton>(2);
            item.AddAttribute(3, "RenderStyle", ButtonRenderStyle.Primary);
            // Submits the EditForm, which routes to HandleValidSubmit or HandleInvalidSubmit. The
            // label reads Guardar for a new row and Actualizar for an edit.
            item.AddAttribute(4, "SubmitFormOnClick", true);
            item.AddAttribute(5, "Text", EditContext.IsNewRow ? "Guardar" : "Actualizar");
            item.CloseComponent();
            item.OpenComponent<DxButton>(6);
            item.AddAttribute(7, "RenderStyle", ButtonRenderStyle.Secondary);
            // Cancel does not submit; it calls OnCancelEdit, which closes the popup and drops the
            // edit context without writing to Data.
            item.AddAttribute(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelEdit));
            item.AddAttribute(9, "Text", "Cancelar");
            item.CloseComponent();
            item.CloseElement();
        }));
        layout.CloseComponent();
    }
}
