// Stand-in for DevExpress Blazor (not served here): DxDataGrid and its columns as a plain HTML table.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

/// <summary>
/// Renders Data by the declared columns (Field, DisplayFormat or DisplayTemplate), a page of PageSize rows at a time, and
/// raises RowClick. StartRowEdit(item) (null for a new row) raises RowEditStart/RowInsertStart and shows EditFormTemplate
/// (in a popup for PopupEditForm); without a template the row turns into inputs whose values go to RowUpdating/RowInserting.
/// </summary>
public class DxDataGrid<T> : ComponentBase
{
    [Parameter] public IEnumerable<T> Data { get; set; }
    [Parameter] public RenderFragment Columns { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public string Id { get; set; }
    [Parameter] public string CssClass { get; set; }
    /// <summary>
    /// KeyFieldName is ignored in this stub, which finds the edited row with Equals on the item;
    /// DevExpress identifies rows by the value of that field.
    /// </summary>
    [Parameter] public string KeyFieldName { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public string Caption { get; set; }
    [Parameter] public int PageSize { get; set; } = 10;
    [Parameter] public bool ShowPager { get; set; } = true;
    [Parameter] public PagerNavigationMode PagerNavigationMode { get; set; }
    [Parameter] public bool PagerAutoHideNavButtons { get; set; }
    /// <summary>
    /// No page size selector is drawn here; DevExpress shows one, with PagerPageSizeSelectorItems,
    /// when PagerShowPageSizeSelector is true.
    /// </summary>
    [Parameter] public bool PagerShowPageSizeSelector { get; set; }
    [Parameter] public int[] PagerPageSizeSelectorItems { get; set; }
    /// <summary>
    /// ShowFilterRow and ShowGroupPanel have no effect in this stub; DevExpress draws a filter row
    /// and a group panel when they are true.
    /// </summary>
    [Parameter] public bool ShowFilterRow { get; set; }
    [Parameter] public bool ShowGroupPanel { get; set; }
    /// <summary>
    /// AllowSort changes nothing here because headers are not clickable; in DevExpress it lets the
    /// user sort by clicking a column header.
    /// </summary>
    [Parameter] public bool AllowSort { get; set; } = true;
    /// <summary>
    /// SelectionMode is ignored and rows cannot be selected in this stub, unlike DevExpress, which
    /// selects rows according to it.
    /// </summary>
    [Parameter] public DataGridSelectionMode SelectionMode { get; set; }
    [Parameter] public ScrollBarMode HorizontalScrollBarMode { get; set; }
    [Parameter] public ScrollBarMode VerticalScrollBarMode { get; set; }
    [Parameter] public int VerticalScrollableHeight { get; set; }
    [Parameter] public int MaxHeight { get; set; }
    [Parameter] public bool AllowFixedHeader { get; set; }
    [Parameter] public bool ShowColumnChooserButton { get; set; }
    /// <summary>
    /// Columns cannot be resized here whatever ColumnResizeMode says; DevExpress lets the user drag
    /// column borders.
    /// </summary>
    [Parameter] public DataGridColumnResizeMode ColumnResizeMode { get; set; }
    [Parameter] public DataGridEditMode EditMode { get; set; }
    [Parameter] public string PopupEditFormHeaderText { get; set; }
    [Parameter] public RenderFragment<T> EditFormTemplate { get; set; }
    [Parameter] public Action<T> RowEditStart { get; set; }
    [Parameter] public Action RowInsertStart { get; set; }
    [Parameter] public Action<DataGridRowClickEventArgs<T>> RowClick { get; set; }
    [Parameter] public Action<T> RowRemoving { get; set; }
    [Parameter] public Action<T, Dictionary<string, object>> RowUpdating { get; set; }
    [Parameter] public Action<Dictionary<string, object>> RowInserting { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    private int page;
    private bool editing, inserting;
    private T editItem;
    private Dictionary<string, object> edited = [];
    private List<string> fields = [];

    public Task Refresh() => InvokeAsync(StateHasChanged);

    public Task CancelRowEdit()
    {
        editing = false;
        return Refresh();
    }

    public Task StartRowEdit(T item)
    {
        inserting = item is null;
        if (inserting) RowInsertStart?.Invoke();
        else RowEditStart?.Invoke(item);
        (editing, editItem, edited) = (true, item, []);
        return Refresh();
    }

    private Task Save()
    {
        var values = fields.ToDictionary(f => f, f => edited.TryGetValue(f, out var v) ? v : inserting ? null : Dx.Field(editItem, f));
        if (inserting) RowInserting?.Invoke(values);
        else RowUpdating?.Invoke(editItem, values);
        return CancelRowEdit();
    }

    private RenderFragment Link(string text, Func<Task> action) => b =>
    {
        b.OpenElement(0, "a");
        b.AddAttribute(1, "href", "javascript:void(0);");
        b.AddAttribute(2, "style", "padding-right:5px");
        b.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, action));
        b.AddContent(4, text);
        b.CloseElement();
    };

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var columns = Dx.Declared(Columns, ChildContent).Where(c => c.Type.IsAssignableTo(typeof(DxDataGridColumnBase))).ToList();
        fields = columns.Select(c => c.Parameters.Get<string>("Field")).Where(f => f != null).Distinct().ToList();
        var rows = Data ?? [];
        // Only the first column with a SortOrder sorts the rows, and SortIndex is ignored;
        // DevExpress sorts by every such column in SortIndex order.
        var sort = columns.Select(c => c.Parameters).FirstOrDefault(p => p.Get<DataGridColumnSortOrder>("SortOrder") != DataGridColumnSortOrder.None);
        if (sort != null)
            rows = sort.Get<DataGridColumnSortOrder>("SortOrder") == DataGridColumnSortOrder.Descending
                ? rows.OrderByDescending(r => Dx.Field(r, sort.Get<string>("Field"))) : rows.OrderBy(r => Dx.Field(r, sort.Get<string>("Field")));
        var list = rows.ToList();
        var size = PageSize > 0 ? PageSize : 10;
        var pages = Math.Max(1, (list.Count + size - 1) / size);
        page = Math.Clamp(page, 0, pages - 1);
        var height = MaxHeight > 0 ? MaxHeight : VerticalScrollBarMode == ScrollBarMode.Auto ? VerticalScrollableHeight : 0;
        var form = editing && EditFormTemplate != null;

        b.OpenElement(0, "div");
        b.AddMultipleAttributes(1, Attributes);
        b.AddAttribute(2, "id", Id);
        b.AddAttribute(3, "class", CssClass);
        if (Caption != null)
        {
            b.OpenElement(4, "div");
            b.AddAttribute(5, "style", "font-weight:bold;padding:4px");
            b.AddContent(6, Caption);
            b.CloseElement();
        }
        if (form && EditMode == DataGridEditMode.PopupEditForm)
        {
            b.OpenComponent<DxPopup>(7);
            b.AddComponentParameter(8, "HeaderText", PopupEditFormHeaderText);
            b.AddComponentParameter(9, "Visible", true);
            b.AddComponentParameter(10, "CloseOnOutsideClick", false);
            b.AddComponentParameter(11, "VisibleChanged", EventCallback.Factory.Create<bool>(this, CancelRowEdit));
            b.AddComponentParameter(12, "ChildContent", EditFormTemplate(editItem));
            b.CloseComponent();
        }
        else if (form) b.AddContent(13, EditFormTemplate(editItem));
        b.OpenElement(14, "div");
        b.AddAttribute(15, "style", "overflow:auto" + (height > 0 ? $";max-height:{height}px" : ""));
        b.OpenElement(16, "table");
        b.AddAttribute(17, "style", "border-collapse:collapse;width:100%");
        b.OpenElement(18, "thead");
        b.OpenElement(19, "tr");
        foreach (var (type, p) in columns)
        {
            b.OpenElement(20, "th");
            b.AddAttribute(21, "style", $"text-align:left;border-bottom:1px solid #ccc;padding:4px;width:{p.Get<string>("Width")}");
            if (type == typeof(DxDataGridCommandColumn))
                b.AddContent(22, p.Get<RenderFragment>("HeaderCellTemplate") ?? (p.Get("NewButtonVisible", true) ? Link("Nuevo", () => StartRowEdit(default)) : null));
            else b.AddContent(23, p.Get<string>("Caption") ?? p.Get<string>("Field"));
            b.CloseElement();
        }
        b.CloseElement();
        b.CloseElement();
        b.OpenElement(24, "tbody");
        if (editing && inserting && !form) EditorRow(b, columns);
        foreach (var row in list.Skip(page * size).Take(size))
        {
            if (editing && !inserting && !form && Equals(row, editItem))
            {
                EditorRow(b, columns);
                continue;
            }
            b.OpenElement(25, "tr");
            if (RowClick != null)
                b.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => RowClick(new DataGridRowClickEventArgs<T> { DataItem = row, MouseEventArgs = e })));
            foreach (var (type, p) in columns)
            {
                b.OpenElement(27, "td");
                b.AddAttribute(28, "style", "border-bottom:1px solid #eee;padding:4px");
                b.AddContent(29, Cell(type, p, row));
                b.CloseElement();
            }
            b.CloseElement();
        }
        b.CloseElement();
        b.CloseElement();
        b.CloseElement();
        if (ShowPager && pages > 1)
        {
            b.OpenElement(30, "div");
            b.AddAttribute(31, "style", "padding:4px");
            b.AddContent(32, Link("‹", () => { page--; return Task.CompletedTask; }));
            b.AddContent(33, $"Página {page + 1} de {pages} ");
            b.AddContent(34, Link("›", () => { page++; return Task.CompletedTask; }));
            b.CloseElement();
        }
        b.CloseElement();
    }

    private RenderFragment Cell(Type type, Dictionary<string, object> p, T row)
    {
        if (type == typeof(DxDataGridCommandColumn))
            return p.Get<RenderFragment<object>>("CellTemplate")?.Invoke(row) ?? (b =>
            {
                b.AddContent(0, Link("Editar", () => StartRowEdit(row)));
                if (p.Get("DeleteButtonVisible", true)) b.AddContent(1, Link("Eliminar", () => { RowRemoving?.Invoke(row); return Refresh(); }));
            });
        if (p.Get<RenderFragment<object>>("DisplayTemplate") is { } template) return template(row);
        var value = Dx.Field(row, p.Get<string>("Field"));
        if (type == typeof(DxDataGridCheckBoxColumn)) return b =>
        {
            b.OpenElement(0, "input");
            b.AddAttribute(1, "type", "checkbox");
            b.AddAttribute(2, "checked", value is true);
            b.AddAttribute(3, "disabled", true);
            b.CloseElement();
        };
        return b => b.AddContent(0, Dx.Format(value, p.Get<string>("DisplayFormat")));
    }

    /// <summary>The edited row as inputs by column kind (a select over a combo box column's Data or Items); the command column saves or cancels.</summary>
    private void EditorRow(RenderTreeBuilder b, List<(Type Type, Dictionary<string, object> Parameters)> columns)
    {
        b.OpenElement(0, "tr");
        foreach (var (type, p) in columns)
        {
            var field = p.Get<string>("Field");
            b.OpenElement(1, "td");
            if (type == typeof(DxDataGridCommandColumn))
            {
                b.AddContent(2, Link("Guardar", Save));
                b.AddContent(3, Link("Cancelar", CancelRowEdit));
            }
            else if (field != null)
            {
                var value = edited.TryGetValue(field, out var v) ? v : inserting ? null : Dx.Field(editItem, field);
                var kind = value?.GetType() ?? typeof(T).GetProperty(field)?.PropertyType
                    ?? (type == typeof(DxDataGridSpinEditColumn) ? typeof(double) : type == typeof(DxDataGridDateEditColumn) ? typeof(DateTime) : null);
                var check = type == typeof(DxDataGridCheckBoxColumn);
                var options = (p.Get<IEnumerable>("Data") ?? p.Get<IEnumerable>("Items"))?.Cast<object>().ToList();
                if (options != null)
                {
                    b.OpenElement(4, "select");
                    b.AddAttribute(5, "value", options.FindIndex(o => Equals(o, value)).ToString());
                    b.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                        edited[field] = int.TryParse(e.Value?.ToString(), out var i) && i >= 0 ? options[i] : null));
                    b.OpenElement(7, "option");
                    b.AddAttribute(8, "value", "-1");
                    b.CloseElement();
                    for (var i = 0; i < options.Count; i++)
                    {
                        b.OpenElement(9, "option");
                        b.AddAttribute(10, "value", i.ToString());
                        b.AddContent(11, options[i]?.ToString());
                        b.CloseElement();
                    }
                    b.CloseElement();
                }
                else
                {
                    b.OpenElement(12, "input");
                    b.AddAttribute(13, "type", check ? "checkbox" : type == typeof(DxDataGridDateEditColumn) ? "date"
                        : type == typeof(DxDataGridSpinEditColumn) ? "number" : "text");
                    if (check) b.AddAttribute(14, "checked", value is true);
                    else b.AddAttribute(15, "value", Dx.Text(value));
                    b.AddAttribute(16, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                        edited[field] = check ? e.Value is true : Dx.Parse(e.Value?.ToString(), kind)));
                    b.CloseElement();
                }
            }
            b.CloseElement();
        }
        b.CloseElement();
    }
}

/// <summary>Column declarations: DxDataGrid reads their parameters and renders them.</summary>
public abstract class DxDataGridColumnBase : ComponentBase
{
    [Parameter] public string Caption { get; set; }
    [Parameter] public string Width { get; set; }
}

public class DxDataGridColumn : DxDataGridColumnBase
{
    [Parameter] public string Field { get; set; }
    [Parameter] public string DisplayFormat { get; set; }
    [Parameter] public RenderFragment<object> DisplayTemplate { get; set; }
    [Parameter] public DataEditorClearButtonDisplayMode ClearButtonDisplayMode { get; set; }
}

public class DxDataGridSpinEditColumn : DxDataGridColumn { }

public class DxDataGridCheckBoxColumn : DxDataGridColumn { }

public class DxDataGridDateEditColumn : DxDataGridColumn
{
    [Parameter] public string EditorFormat { get; set; }
    [Parameter] public bool AllowGroup { get; set; } = true;
    [Parameter] public DataGridColumnSortOrder SortOrder { get; set; }
    [Parameter] public int SortIndex { get; set; }
}

public class DxDataGridComboBoxColumn<T> : DxDataGridColumn
{
    [Parameter] public IEnumerable<T> Data { get; set; }
    [Parameter] public IEnumerable<T> Items { get; set; }
}

public class DxDataGridCommandColumn : DxDataGridColumnBase
{
    /// <summary>
    /// FixedStyle is ignored, so the command column scrolls with the others; DevExpress keeps it
    /// pinned to an edge of the grid.
    /// </summary>
    [Parameter] public DataGridFixedStyle FixedStyle { get; set; }
    [Parameter] public RenderFragment HeaderCellTemplate { get; set; }
    [Parameter] public RenderFragment<object> CellTemplate { get; set; }
    [Parameter] public bool NewButtonVisible { get; set; } = true;
    [Parameter] public bool DeleteButtonVisible { get; set; } = true;
}
