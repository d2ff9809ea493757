/*
 * Shows a popup for editing the list of parameter values that belong to one entity record. On
 * initialization the component loads the rows for EntityInfo.RecordId into Data. BuildRenderTree
 * shows those rows in a DevExpress grid whose popup edit form binds to a separate
 * FormParametroListaInfoEditContext rather than to the row. Edits, inserts and removals change
 * only Data and DeletedItems in memory and set IsChanged. Nothing reaches the service until the
 * Guardar button calls SaveData, which sends both lists together. The parent hears about
 * visibility and IsChanged only when the popup closes, through the two EventCallback pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Kernel.Helpers.Extensions;
using Microsoft.AspNetCore.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PruebaConcepto.Models;

namespace PruebaConcepto.Components.Definiciones
{
    /// <summary>
    /// Derives from the generic ComponentBase of the kernel, not Blazor's plain ComponentBase;
    /// ValvitoService, ErrorHandler and the RefreshData override come from that base type.
    /// </summary>
    public class ParametrosListaPopup: ComponentBase<ParametrosListaPopup>
    {
        #region Parámetros
        /// <summary>
        /// Not a [Parameter]: the parent cannot supply the rows, and OnInitialized replaces this
        /// empty list with the service result. The grid receives this same list instance, so Add
        /// and Remove calls on it are what the grid shows after Refresh.
        /// </summary>
        public List<ParametroValorInfo> Data { get; set; } = new List<ParametroValorInfo>();
        /// <summary>
        /// Must be set before initialization: OnInitialized, the popup header and the Save button's
        /// Enabled check all read it without a null check.
        /// </summary>
        [Parameter] public EntityInfo EntityInfo { get; set; }
        /// <summary>
        /// Paired with ShowPopupChanged for two-way binding, but the component raises
        /// ShowPopupChanged only from PopupClosed; VisibleChanged from the popup updates this field
        /// locally.
        /// </summary>
        [Parameter] public bool ShowPopup { get; set; } = false;
        [Parameter] public EventCallback<bool> ShowPopupChanged { get; set; }

        /// <summary>
        /// Marks unsaved edits in Data or DeletedItems; the component sets it on every accepted
        /// submit or removal and clears it after a successful save, but reports it to the parent
        /// only when the popup closes.
        /// </summary>
        [Parameter] public bool IsChanged { get; set; } = false;
        [Parameter] public EventCallback<bool> IsChangedChanged { get; set; }
        #endregion

        #region Atributos
        /// <summary>
        /// Holds the form model for the row currently in the popup edit form; it is a
        /// FormParametroListaInfoEditContext, not Blazor's EditContext, despite the shared name.
        /// The edit form template dereferences it directly, so it must be set by OnRowEditStarting
        /// before the grid renders that form.
        /// </summary>
        protected FormParametroListaInfoEditContext EditContext;        
        protected DxDataGrid<ParametroValorInfo> Grid { get; set; }
        /// <summary>
        /// Rows taken out of Data that already carry a positive ParametroValorId; they are sent
        /// with Data to GuardarParametrosValor and cleared only after that call succeeds.
        /// </summary>
        public List<ParametroValorInfo> DeletedItems { get; set; } = new List<ParametroValorInfo>();
        /// <summary>
        /// Holds one message for the edit form: a duplicate-name error from IsValidRow or an
        /// exception text from SaveData. It is cleared at the start of each submit and whenever the
        /// validation state changes.
        /// </summary>
        public string ResultMessage { get; private set; }
        /// <summary>
        /// Blazor's EditContext of the EditForm, captured once by CheckEditContext so the component
        /// can subscribe to its validation changes.
        /// </summary>
        protected EditContext EditFormContext { get; set; }
        #endregion
        public ParametrosListaPopup()
        {

        }

        /// <summary>
        /// Responde al evento del cuadro de dialogo del popup
        /// </summary>
        /// <param name="args"></param>
        private async Task PopupClosed(PopupClosedEventArgs args)
        {
            // Reset the local flag first so the value sent to the parent matches what the popup
            // now shows.
            ShowPopup = false;
            // IsChanged is read before any await, so the parent receives the value as it was at
            // the moment of closing.
            bool currentValue = IsChanged;
            await ShowPopupChanged.InvokeAsync(ShowPopup);
            await IsChangedChanged.InvokeAsync(currentValue);

        }

        private void PopupClosing(PopupClosingEventArgs args)
        {
            // Outside clicks are vetoed by setting Cancel; closes for any other reason go through
            // unchanged.
            if (args.CloseReason == PopupCloseReason.OutsideClick)
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Inicializa el componente y carga los datos desde el servicio
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Runs once per component instance, so reopening with a new EntityInfo on the same
            // instance does not reload Data.
            Data = ValvitoService.GetParametrosValor(EntityInfo.RecordId);
        }

        /// <summary>
        /// Refresca los datos del componente
        /// </summary>
        /// <param name="stateHasChanged"></param>
        protected override void RefreshData(bool stateHasChanged)
        {
        }


        /// <summary>
        /// Prepara la edición de la fila seleccionada dentro de la tabla
        /// </summary>
        /// <param name="dataItem"></param>
        protected void OnRowEditStarting(ParametroValorInfo dataItem)
        {
             // Each edit gets a fresh context built from the row; for an insert the grid passes no
             // row, so the context is built from null.
             EditContext = new FormParametroListaInfoEditContext(dataItem);
        }

        /// <summary>
        /// Responde al evento de cancelar la edición de una fila dentro de la tabla
        /// </summary>
        /// <returns></returns>
        protected async Task OnCancelEdit()
        {
            // The grid closes its edit form first; only then is the context dropped, because the
            // header text already handles a null context.
            await Grid.CancelRowEdit();
            EditContext = null;
        }

        /// <summary>
        /// Carga el <see cref="EditContext"/> actual
        /// </summary>
        /// <param name="editFormContext"></param>
        /// <returns></returns>
        protected Task HandleInvalidSubmit(EditContext editFormContext)
        {
            // Invalid submits only capture the form's EditContext; DataAnnotationsValidator and
            // ValidationSummary render the field errors themselves, and Data is left untouched.
            CheckEditContext(editFormContext);            
            return Task.CompletedTask;
        }

        protected async Task HandleValidSubmit(EditContext editFormContext)
        {
            // Registers the form context (first call only) and clears ResultMessage before the
            // duplicate-name check may set it again.
            CheckEditContext(editFormContext);

            // A duplicate name returns here with ResultMessage set; the edit form stays open so
            // the message shows and the user can correct the name.
            if (!IsValidRow()) return;

            // The row item is updated from the context only after validation, so a cancelled or
            // rejected edit never touches the object held in Data.
            EditContext.DataItem.CopyObjectProperties(EditContext);
            // New rows are appended to Data; existing rows are looked up again in Data by id so
            // the stored item receives the values.
            if (EditContext.IsNewRow)
            {
                EditContext.IsChanged = true;
                // The Contains guard keeps a repeated submit of the same new item from adding it
                // to the list twice.
                if (!Data.Contains(EditContext.DataItem)) Data.Add(EditContext.DataItem);
            }
            else
            {
                // If no row in Data has this ParametroValorId, nothing is updated in this branch,
                // although IsChanged below is still set.
                var dataItem = Data.FirstOrDefault(x => x.ParametroValorId == EditContext.ParametroValorId);
                if (dataItem != null) dataItem.CopyObjectProperties(EditContext.DataItem);
            }
            IsChanged = true;
            // CancelRowEdit closes the popup edit form after the data is already committed to
            // Data, and Refresh then redraws the grid from the changed list.
            await Grid.CancelRowEdit();
            await Grid.Refresh();                             
            

        }

        private bool IsValidRow()
        {
            // Starts as invalid and becomes true only when no other row holds the name. Example:
            // with rows named "Plazo" and "Tasa", saving a new row as "Plazo" sets the message "Ya
            // existe un parámetro con el nombre Plazo" and returns false.
            bool isValidRow = false;
            ResultMessage = string.Empty;

            // The duplicate check skips the row being edited (by reference, since unsaved rows all
            // share id -1), so a row can be saved under its own name. Names are compared with
            // ==, which is exact and case-sensitive: "Tasa" and "tasa" are treated as different
            // names.
            if (Data.Any(x => x != EditContext.DataItem && x.Nombre == EditContext.Nombre))
            {
                ResultMessage = $"Ya existe un parámetro con el nombre {EditContext.Nombre}";                
            }
            else
            {
                isValidRow = true;
            }

            return isValidRow;
        }

        /// <summary>
        /// Prepara la eliminación de una fila seleccionada en la tabla
        /// </summary>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected async Task OnRowRemovingAsync(ParametroValorInfo dataItem)
        {
            // Ignores a row that is no longer in Data, so a second click on the same delete link
            // neither removes nor records it again.
            if (Data.IndexOf(dataItem) >= 0)
            {
                // Only rows with a positive id go to DeletedItems; rows with id zero or below are
                // just dropped from Data and never appear in the delete list sent to the service.
                if (dataItem.ParametroValorId > 0) DeletedItems.Add(dataItem);
                Data.Remove(dataItem);
                IsChanged = true;
                // No confirmation is asked; the row disappears from the grid at once, and the
                // removal is persisted only by a later SaveData.
                await Grid.Refresh();
            }
        }

        protected void OnRowClick(DataGridRowClickEventArgs<ParametroValorInfo> args)
        {
            // MouseEventArgs.Detail is the click count, so only a double click opens the row for
            // editing; single clicks do nothing here.
            if (args.MouseEventArgs.Detail == 2)
            {
                Grid.StartRowEdit(args.DataItem);
            }
        }


        /// <summary>
        /// Guarda los datos de las filas dentro de la tabla
        /// </summary>
        protected void SaveData()
        {
            try
            {
                // Sends the full current list, the removed persisted rows and the record id in one
                // call; the Save button calls this only when RecordId is greater than zero.
                ValvitoService.GuardarParametrosValor(Data, DeletedItems, EntityInfo.RecordId);
                // Cleared only after the call returns, so the same deletions are not sent again on
                // the next save.
                DeletedItems.Clear();
                // Only the local flag is reset; the parent receives it through IsChangedChanged
                // when the popup closes.
                IsChanged = false;
            }
            catch (System.Exception e)
            {
                // On failure DeletedItems and IsChanged are left as they were, so a later save
                // sends the same changes again.
                ResultMessage = e.Message;
                ErrorHandler.ProcessError(e.Message,"Error en el proceso");
            }
        }

        /// <summary>
        /// Carga el <see cref="FormParametroListaInfoEditContext"/> actual
        /// </summary>
        /// <param name="editContext"></param>
        void CheckEditContext(EditContext editContext)
        {
            // Clears any earlier message so a new submit starts without the previous error.
            ResultMessage = "";
            // The handler is attached only on the first call, which keeps repeated submits from
            // subscribing OnValidationStateChanged more than once.
            if (EditFormContext == null)
            {
                EditFormContext = editContext;
                EditFormContext.OnValidationStateChanged += OnValidationStateChanged;
            }
        }

        private void OnValidationStateChanged(object sender, ValidationStateChangedEventArgs e)
        {
            // Any change in field validation removes the duplicate-name or save error, and
            // StateHasChanged re-renders so the message area updates.
            ResultMessage = "";
            StateHasChanged();
        }

        /// <summary>
        /// Construye el popup con la tabla de parámetros y el formulario de edición
        /// </summary>
        /// <param name="builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are literal and fixed for each call site, as Blazor's diff needs;
            // gaps in the numbering are allowed, but a number must not be computed or reused by
            // another site within one builder.
            builder.OpenComponent<DxPopup>(0);
            builder.AddAttribute(1, "HeaderText", "Editar valores para " + EntityInfo.Nombre);
            // The popup itself is told not to close on an outside click, matching the check in
            // PopupClosing.
            builder.AddAttribute(2, "CloseOnOutsideClick", false);
            builder.AddAttribute(3, "Width", "70%");
            // Closed routes through PopupClosed, which is the only path that notifies the parent
            // of ShowPopup and IsChanged.
            builder.AddAttribute(4, "Closed", EventCallback.Factory.Create<PopupClosedEventArgs>(this, PopupClosed));
            builder.AddAttribute(5, "Height", "auto");
            builder.AddAttribute(6, "Visible", ShowPopup);
            // Updates only the local field; the parent is told later through Closed.
            builder.AddAttribute(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPopup = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(popupBuilder =>
            {
                popupBuilder.OpenComponent<DxFormLayout>(9);
                popupBuilder.AddAttribute(10, "CaptionPosition", CaptionPosition.Vertical);
                popupBuilder.AddAttribute(11, "CssClass", "w-100");
                popupBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(layoutBuilder =>
                {
                    layoutBuilder.OpenComponent<DxFormLayoutItem>(13);
                    layoutBuilder.AddAttribute(14, "ColSpanMd", 12);
                    layoutBuilder.AddAttribute(15, "Template", (RenderFragment<object>)(itemContext => gridBuilder =>
                    {
                        gridBuilder.OpenComponent<DxDataGrid<ParametroValorInfo>>(16);
                        // Passes the same list instance that the row handlers change, so
                        // Grid.Refresh is enough to show additions and removals.
                        gridBuilder.AddAttribute(17, "Data", Data);
                        gridBuilder.AddAttribute(18, "CssClass", "GridCssClass");
                        gridBuilder.AddAttribute(19, "ShowFilterRow", true);
                        gridBuilder.AddAttribute(20, "AllowSort", true);
                        gridBuilder.AddAttribute(21, "HorizontalScrollBarMode", ScrollBarMode.Auto);
                        gridBuilder.AddAttribute(22, "SelectionMode", DataGridSelectionMode.None);
                        gridBuilder.AddAttribute(23, "VerticalScrollBarMode", ScrollBarMode.Auto);
                        gridBuilder.AddAttribute(24, "VerticalScrollableHeight", 240);
                        gridBuilder.AddAttribute(25, "PageSize", 10);
                        // The pager appears only above ten rows: with exactly 10 rows it is
                        // hidden, and with 11 it is shown with PageSize 10.
                        gridBuilder.AddAttribute(26, "ShowPager", Data.Count > 10);
                        gridBuilder.AddAttribute(27, "PagerNavigationMode", PagerNavigationMode.Auto);
                        // Edits of an existing row and inserts both build the edit context;
                        // RowInsertStart passes null because there is no row yet.
                        gridBuilder.AddAttribute(28, "RowEditStart", new Action<ParametroValorInfo>(dataItem => OnRowEditStarting(dataItem)));
                        gridBuilder.AddAttribute(29, "RowInsertStart", new Action(() => OnRowEditStarting(null)));
                        // Row clicks go to OnRowClick, which starts editing only on a double
                        // click.
                        gridBuilder.AddAttribute(30, "RowClick", new Action<DataGridRowClickEventArgs<ParametroValorInfo>>(OnRowClick));
                        // The ?? binds tighter than ?: so a null context gives false and the
                        // header reads "Editar parámetro"; only a context with IsNewRow true gives
                        // "Adicionar parámetro".
                        gridBuilder.AddAttribute(31, "PopupEditFormHeaderText", (EditContext?.IsNewRow ?? false ? "Adicionar" : "Editar") + " parámetro");
                        gridBuilder.AddAttribute(32, "ColumnResizeMode", DataGridColumnResizeMode.Component);
                        // Editing happens in the grid's popup form, whose content is the
                        // EditFormTemplate built below.
                        gridBuilder.AddAttribute(33, "EditMode", DataGridEditMode.PopupEditForm);
                        gridBuilder.AddAttribute(34, "Columns", (RenderFragment)(columnsBuilder =>
                        {
                            columnsBuilder.OpenComponent<DxDataGridCommandColumn>(35);
                            columnsBuilder.AddAttribute(36, "Width", "50px");
                            columnsBuilder.AddAttribute(37, "FixedStyle", DataGridFixedStyle.None);
                            columnsBuilder.AddAttribute(38, "HeaderCellTemplate", (RenderFragment)(headerBuilder =>
                            {
                                headerBuilder.OpenElement(39, "a");
                                headerBuilder.AddAttribute(40, "class", "oi oi-plus");
                                headerBuilder.AddAttribute(41, "title", "Agregar un nuevo parámetro");
                                // The header plus link calls StartRowEdit with null instead of a
                                // row item, the same call the insert path uses.
                                headerBuilder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Grid.StartRowEdit(null)));
                                headerBuilder.AddAttribute(43, "href", "javascript:void(0);");
                                headerBuilder.CloseElement();
                            }));
                            columnsBuilder.AddAttribute(44, "CellTemplate", (RenderFragment<object>)(context => cellBuilder =>
                            {
                                // The command cell's context is the row object, cast here so both
                                // links act on that exact item.
                                var dataItem = (ParametroValorInfo)context;
                                cellBuilder.OpenElement(45, "a");
                                cellBuilder.AddAttribute(46, "class", "fas fa-pencil-alt");
                                cellBuilder.AddAttribute(47, "style", "padding-right: 5px");
                                cellBuilder.AddAttribute(48, "title", "Editar parámetro");
                                // Same entry point as a double click: StartRowEdit, which then
                                // raises RowEditStart and builds the edit context.
                                cellBuilder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Grid.StartRowEdit(dataItem)));
                                cellBuilder.AddAttribute(50, "href", "javascript:void(0);");
                                cellBuilder.CloseElement();
                                cellBuilder.OpenElement(52, "a");
                                cellBuilder.AddAttribute(53, "class", "fas fa-times");
                                cellBuilder.AddAttribute(54, "title", "Eliminar parámetro");
                                // Removal acts on the exact instance shown in the cell, which
                                // OnRowRemovingAsync finds in Data by IndexOf.
                                cellBuilder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRowRemovingAsync(dataItem)));
                                cellBuilder.AddAttribute(56, "href", "javascript:void(0);");
                                cellBuilder.CloseElement();
                            }));
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<DxDataGridColumn>(58);
                            // Field names must match ParametroValorInfo property names, since the
                            // grid binds the columns by these strings.
                            columnsBuilder.AddAttribute(59, "Field", "Nombre");
                            columnsBuilder.AddAttribute(60, "Width", "200px");
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<DxDataGridColumn>(62);
                            columnsBuilder.AddAttribute(63, "Field", "Valor");
                            columnsBuilder.AddAttribute(64, "Width", "200px");
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<DxDataGridColumn>(66);
                            columnsBuilder.AddAttribute(67, "Field", "Descripcion");
                            columnsBuilder.AddAttribute(68, "Caption", "Descripción");
                            columnsBuilder.AddAttribute(69, "Width", "400px");
                            columnsBuilder.CloseComponent();
                        }));
                        // The form's model is the component's EditContext object, not the grid's
                        // rowItem, so typing changes only the context until a valid submit copies
                        // it to the row.
                        gridBuilder.AddAttribute(70, "EditFormTemplate", (RenderFragment<ParametroValorInfo>)(rowItem => formBuilder =>
                        {
                            formBuilder.OpenComponent<EditForm>(71);
                            formBuilder.AddAttribute(72, "Model", EditContext);
                            // Both handlers receive Blazor's EditContext of this form; the valid
                            // path writes to Data and the invalid path only registers the context.
                            formBuilder.AddAttribute(73, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
                            formBuilder.AddAttribute(74, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
                            formBuilder.AddAttribute(75, "ChildContent", (RenderFragment<EditContext>)(formContext => contentBuilder =>
                            {
                                // Runs the data annotation checks on the form model and feeds the
                                // ValidationSummary rendered further down.
                                contentBuilder.OpenComponent<DataAnnotationsValidator>(76);
                                contentBuilder.CloseComponent();

                                contentBuilder.OpenComponent<DxFormLayout>(78);
                                contentBuilder.AddAttribute(79, "CaptionPosition", CaptionPosition.Vertical);
                                contentBuilder.AddAttribute(80, "CssClass", "w-100");
                                contentBuilder.AddAttribute(81, "ChildContent", (RenderFragment)(fieldsBuilder =>
                                {
                                    fieldsBuilder.OpenComponent<DxFormLayoutItem>(82);
                                    fieldsBuilder.AddAttribute(83, "Caption", "Nombre");
                                    fieldsBuilder.AddAttribute(84, "ColSpanMd", 12);
                                    fieldsBuilder.AddAttribute(85, "Template", (RenderFragment<object>)(fieldContext => editorBuilder =>
                                    {
                                        editorBuilder.OpenComponent<DxTextBox>(86);
                                        editorBuilder.AddAttribute(87, "autocomplete", "on");
                                        // maxlength is passed as a raw attribute to the text box;
                                        // the name is limited to 200 characters in the input
                                        // field.
                                        editorBuilder.AddAttribute(88, "maxlength", "200");
                                        editorBuilder.AddAttribute(89, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                                        editorBuilder.AddAttribute(90, "NullText", "Nombre del parámetro");
                                        editorBuilder.AddAttribute(91, "Text", EditContext.Nombre);
                                        // Each keystroke writes to the context and sets its
                                        // IsChanged, which enables the submit button; a form
                                        // opened and submitted without typing stays disabled.
                                        editorBuilder.AddAttribute(92, "TextChanged", EventCallback.Factory.Create<string>(this, value => { EditContext.Nombre = value; EditContext.IsChanged = true; }));
                                        // TextExpression ties the editor to EditContext.Nombre so
                                        // Blazor validation can attach messages to that field.
                                        editorBuilder.AddAttribute(93, "TextExpression", (Expression<Func<string>>)(() => EditContext.Nombre));
                                        editorBuilder.CloseComponent();
                                    }));
                                    fieldsBuilder.CloseComponent();

                                    fieldsBuilder.OpenComponent<DxFormLayoutItem>(95);
                                    fieldsBuilder.AddAttribute(96, "Caption", "Valor");
                                    fieldsBuilder.AddAttribute(97, "ColSpanMd", 12);
                                    fieldsBuilder.AddAttribute(98, "Template", (RenderFragment<object>)(fieldContext => editorBuilder =>
                                    {
                                        editorBuilder.OpenComponent<DxTextBox>(99);
                                        editorBuilder.AddAttribute(100, "autocomplete", "on");
                                        editorBuilder.AddAttribute(101, "maxlength", "200");
                                        editorBuilder.AddAttribute(102, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                                        editorBuilder.AddAttribute(103, "NullText", "Valor del parámetro");
                                        editorBuilder.AddAttribute(104, "Text", EditContext.Valor);
                                        editorBuilder.AddAttribute(105, "TextChanged", EventCallback.Factory.Create<string>(this, value => { EditContext.Valor = value; EditContext.IsChanged = true; }));
                                        editorBuilder.AddAttribute(106, "TextExpression", (Expression<Func<string>>)(() => EditContext.Valor));
                                        editorBuilder.CloseComponent();
                                    }));
                                    fieldsBuilder.CloseComponent();

                                    fieldsBuilder.OpenComponent<DxFormLayoutItem>(108);
                                    fieldsBuilder.AddAttribute(109, "Caption", "Descripción");
                                    fieldsBuilder.AddAttribute(110, "ColSpanMd", 12);
                                    fieldsBuilder.AddAttribute(111, "Template", (RenderFragment<object>)(fieldContext => editorBuilder =>
                                    {
                                        editorBuilder.OpenComponent<DxMemo>(112);
                                        editorBuilder.AddAttribute(113, "Rows", 4);
                                        editorBuilder.AddAttribute(114, "autocomplete", "on");
                                        // The description allows up to 4000 characters, unlike the
                                        // 200 for name and value.
                                        editorBuilder.AddAttribute(115, "maxlength", "4000");
                                        editorBuilder.AddAttribute(116, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                                        editorBuilder.AddAttribute(117, "NullText", "Descripción detallada del parámetro");
                                        editorBuilder.AddAttribute(118, "Text", EditContext.Descripcion);
                                        editorBuilder.AddAttribute(119, "TextChanged", EventCallback.Factory.Create<string>(this, value => { EditContext.Descripcion = value; EditContext.IsChanged = true; }));
                                        editorBuilder.AddAttribute(120, "TextExpression", (Expression<Func<string>>)(() => EditContext.Descripcion));
                                        editorBuilder.CloseComponent();
                                    }));
                                    fieldsBuilder.CloseComponent();

                                    fieldsBuilder.OpenComponent<DxFormLayoutItem>(122);
                                    fieldsBuilder.AddAttribute(123, "ColSpanMd", 12);
                                    fieldsBuilder.AddAttribute(124, "ChildContent", (RenderFragment<object>)(fieldContext => messageBuilder =>
                                    {
                                        // The component's own message (duplicate name or save
                                        // error) is shown as a validation-styled list item above
                                        // the framework's ValidationSummary, and only when not
                                        // empty.
                                        if (!string.IsNullOrEmpty(ResultMessage))
                                        {
                                            messageBuilder.OpenElement(125, "ul");
                                            messageBuilder.AddAttribute(126, "class", "validation-errors");
                                            messageBuilder.OpenElement(127, "li");
                                            messageBuilder.AddAttribute(128, "class", "validation-message");
                                            messageBuilder.AddContent(129, ResultMessage);
                                            messageBuilder.CloseElement();
                                            messageBuilder.CloseElement();
                                        }
                                        messageBuilder.OpenComponent<ValidationSummary>(130);
                                        messageBuilder.CloseComponent();
                                    }));
                                    fieldsBuilder.CloseComponent();

                                    fieldsBuilder.OpenComponent<DxFormLayoutItem>(132);
                                    fieldsBuilder.AddAttribute(133, "ColSpanMd", 12);
                                    fieldsBuilder.AddAttribute(134, "ChildContent", (RenderFragment<object>)(fieldContext => buttonsBuilder =>
                                    {
                                        buttonsBuilder.OpenElement(135, "div");
                                        buttonsBuilder.AddAttribute(136, "class", "text-right");
                                        buttonsBuilder.OpenComponent<DxButton>(137);
                                        buttonsBuilder.AddAttribute(138, "RenderStyle", ButtonRenderStyle.Primary);
                                        // Clicking this button submits the EditForm, which runs
                                        // validation and then HandleValidSubmit or
                                        // HandleInvalidSubmit.
                                        buttonsBuilder.AddAttribute(139, "SubmitFormOnClick", true);
                                        // Stays disabled until one of the three editors changes a
                                        // value in the context.
                                        buttonsBuilder.AddAttribute(140, "Enabled", EditContext.IsChanged);
                                        // Reads IsNewRow from the context: "Guardar" for an
                                        // insert, "Actualizar" for an existing row.
                                        buttonsBuilder.AddAttribute(141, "Text", EditContext.IsNewRow ? "Guardar" : "Actualizar");
                                        buttonsBuilder.CloseComponent();
                                        buttonsBuilder.OpenComponent<DxButton>(143);
                                        buttonsBuilder.AddAttribute(144, "RenderStyle", ButtonRenderStyle.Secondary);
                                        // Cancel leaves Data unchanged and drops the context
                                        // through OnCancelEdit.
                                        buttonsBuilder.AddAttribute(145, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelEdit));
                                        buttonsBuilder.AddAttribute(146, "Text", "Cancelar");
                                        buttonsBuilder.CloseComponent();
                                        buttonsBuilder.CloseElement();
                                    }));
                                    fieldsBuilder.CloseComponent();
                                }));
                                contentBuilder.CloseComponent();
                            }));
                            formBuilder.CloseComponent();
                        }));
                        // Grid is assigned when this component renders, so any handler that uses
                        // Grid depends on the popup content having been rendered first.
                        gridBuilder.AddComponentReferenceCapture(147, value => Grid = (DxDataGrid<ParametroValorInfo>)value);
                        gridBuilder.CloseComponent();
                    }));
                    layoutBuilder.CloseComponent();
                }));
                popupBuilder.CloseComponent();

                // A second layout below the grid holds the button that persists all changes
                // through SaveData.
                popupBuilder.OpenComponent<DxFormLayout>(149);
                popupBuilder.AddAttribute(150, "ChildContent", (RenderFragment)(layoutBuilder =>
                {
                    layoutBuilder.OpenComponent<DxFormLayoutItem>(151);
                    layoutBuilder.AddAttribute(152, "Template", (RenderFragment<object>)(context => saveBuilder =>
                    {
                        saveBuilder.OpenComponent<DxButton>(153);
                        saveBuilder.AddAttribute(154, "Text", "Guardar");
                        saveBuilder.AddAttribute(155, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, SaveData));
                        saveBuilder.AddAttribute(156, "IconCssClass", "fas fa-save button-icon");
                        // Saving is disabled for a record id of zero or below; for example
                        // RecordId 0 leaves the Guardar button disabled while rows can still be
                        // edited in memory.
                        saveBuilder.AddAttribute(157, "Enabled", EntityInfo.RecordId > 0);
                        saveBuilder.CloseComponent();
                    }));
                    layoutBuilder.CloseComponent();
                }));
                popupBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
