/*
 * Shows one step's parameters as an editable grid in which each row is a dictionary from parameter
 * definition key to value, and each column is one shown parameter. On initialization SetupRows
 * picks the group or individual parameter set from Paso, turns each parameter's Valores list into
 * rows, and refills the step's row list through OnRowInserting. Viewing, adding and editing copy a
 * row into the parameters' Valor fields and set Editing. OnProcessCompleted reads the edited
 * inputs back, inserts or replaces the row, and raises "Row" so the owner can re-verify the step.
 * Once Paso is processed, the removal, update, editor and paste paths leave the rows unchanged.
 */
using System.ComponentModel;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Modelos;
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using PruebaConcepto.Interfaces;
using PruebaConcepto.Services;

namespace PruebaConcepto.Components.Cotizador;
public partial class ControlesParametrosGrid : ComponentBase, INotifyPropertyChanged
{
    public DxDataGrid<IDictionary<string, object>> Grid;

    [Parameter] public DefinicionParametroInfoEx Paso { get; set; }
    [Parameter] public IPropertyChangedHandler Owner { get; set; }
    [Parameter] public TipoAlcance TipoAlcance { get; set; }
    [Parameter] public GrupoInfo GrupoInfo { get; set; }
    [Inject] protected IJSRuntime JS { get; set; }

    protected List<string> Tooltips { get; set; }
    public ListaParametros Parametros { get; set; }
    public List<IDictionary<string, object>> ListaParametros { get; set; }
    /// <summary>
    /// A per-instance id exposed as GridId, so that the tooltip script addresses this grid and not
    /// another instance on the page.
    /// </summary>
    private readonly string _guid = $"{Guid.NewGuid()}";
    /// <summary>
    /// With no Paso bound, the grid counts as unprocessed.
    /// </summary>
    public bool IsProcessed => Paso?.IsProcessed ?? false;
    public bool CanAddRows
    {
        // Adding is also blocked while any shown parameter is read-only, which SetupRows causes
        // for a group step whose first parameter has a fixed value list.
        get => _canAddRows && !IsProcessed && !Parametros
            .GetParametrosMostrar(Paso).Any(x => x.IsReadOnly);
    }
    public bool CanDeleteRows { get => _canDeleteRows && !IsProcessed; }
    public string TipoLista { get; set; }
    public bool NewRow { get; private set; }
    public bool Editing { get; set; }
    protected IDictionary<string, object> SelectedItem { get; set; }
    protected string GridId => _guid;

    private bool _canAddRows = true;
    private bool _canDeleteRows = true;

    public event PropertyChangedEventHandler PropertyChanged;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        SetupRows();
        if (ListaParametros?.Count > 0)
        {
            // Each flag below reads the same shown parameters, so the checks can only turn adding
            // or deleting off; they never turn them back on.
            var parametrosMostrar = Parametros.GetParametrosMostrar(Paso);
            if (parametrosMostrar.Any(x => x.DefinicionAgrupacion is not null))
            {
                _canAddRows = false;
            }
            if (parametrosMostrar.Any(x => x.IsReadOnly))
            {
                _canDeleteRows = false;
            }

            if (parametrosMostrar.Any())
            {
                // Tooltips follow the order of the shown parameters, so entry n describes grid
                // column n + 1.
                Tooltips = [];
                foreach (var item in parametrosMostrar)
                {
                    Tooltips.Add(item.Descripcion);
                }
            }
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // This runs after every render, not only the first, so tooltips are set up again whenever
        // the grid is redrawn.
        for (var index = 0; index < Tooltips?.Count; index++)
        {
            await JS.InvokeAsync<string>("enableTooltips", GridId, index + 1, Tooltips[index]);
        }
    }

    private void SetupRows()
    {
        switch (TipoAlcance)
        {
            case TipoAlcance.Grupal:
                // The group set is looked up by GrupoInfo, so a group step needs that parameter
                // bound.
                Parametros = Paso.ParametrosGrupales[GrupoInfo];
                ListaParametros = Paso.ListaParametrosGrupales[GrupoInfo];
                break;
            case TipoAlcance.Individual:
                Parametros = Paso.ParametrosIndividuales;
                ListaParametros = Paso.ListaParametrosIndividuales;
                break;
            default:
                // For any other scope, Parametros and ListaParametros stay unset and no rows are
                // built.
                return;
        }

        var parametrosMostrar = Parametros.GetParametrosMostrar(Paso);
        var rows = 0;
        var items = new List<IDictionary<string, object>>();
        if (parametrosMostrar.Any())
        {
            // The row count is the longest Valores list. For example, A with [1, 2, 3] and B with
            // [x] gives 3 rows, and B has no value in rows 2 and 3.
            rows = parametrosMostrar.Where(x => x.Valores.Count > 0).Any() ? parametrosMostrar.Max(x => x.Valores.Count) : 0;
            if (TipoAlcance == TipoAlcance.Grupal && parametrosMostrar.Any())
            {
                // A group step whose first shown parameter has a fixed value list gets exactly one
                // row per listed value, and rows can then neither be added nor deleted.
                var pimerParametro = parametrosMostrar.ToList()[0];
                if (pimerParametro.ParametroValores?.Count > 0)
                {
                    _canAddRows = false;
                    _canDeleteRows = false;
                    
                    var parametro = parametrosMostrar.FirstOrDefault(x => x.ParametroValores?.Count > 0);
                    if (parametro is not null)
                    {
                        rows = parametro.ParametroValores.Count;
                        // Marking the parameter read-only also makes CanAddRows false and, in
                        // OnInitialized, turns deletion off.
                        parametro.IsReadOnly = true;
                        // Valores is seeded from the fixed list only when it is empty, so values
                        // already entered are kept.
                        if (parametro.Valores.Count == 0)
                        {
                            foreach (var valor in parametro.ParametroValores)
                            {
                                parametro.Valores.Add(valor);
                            }
                        }
                    }
                }
            }
        }

        for (var i = 0; i < rows; i++)
        {
            IDictionary<string, object> item = new Dictionary<string, object>();
            items.Add(item);
            foreach (var parametro in parametrosMostrar)
            {
                object valor = null;
                if (i < parametro.Valores.Count)
                {
                    // A stored null becomes the type's default, but a position past the end of a
                    // shorter list stays null. In the example above, B's cell in rows 2 and 3 is
                    // null.
                    valor = parametro.Valores[i] ?? ParametroInfoEx.GetDefaultValue(parametro.Tipo);
                }

                // If two parameters share a definition key, the first one's value wins.
                if (!item.ContainsKey(parametro.DefinicionParametro))
                {
                    item.Add(parametro.DefinicionParametro, valor);
                }
            }
        }

        // The list belongs to Paso, so clearing it and re-adding through OnRowInserting rebuilds
        // the step's own rows. Rows for which CreateItem yields nothing are dropped.
        ListaParametros.Clear();
        foreach (var item in items)
        {
            OnRowInserting(item);
        }
    }

    protected override void OnAfterRender(bool firstRender)
    {
        if (ListaParametros?.Count > 0)
        {
            Grid?.Refresh();
        }
        base.OnAfterRender(firstRender);
    }

    void OnRowRemoving(IDictionary<string, object> dataItem)
    {
        if (!IsProcessed)
        {
            // Deletion raises "Rows", which notifies listeners but does not reach the rule
            // verification that OnPropertyChanged keeps for "Row".
            ListaParametros.Remove(dataItem);
            Grid.Refresh();
            InvokeAsync(StateHasChanged);
            OnPropertyChanged("Rows");
        }
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        Owner?.OnPropertyChanged(this, propertyName);
        // Only "Row" asks an owner that handles rules to re-verify the step's parameters.
        if (propertyName == "Row")
        {
            if (Owner is IReglasHandler reglaHandler)
            {
                reglaHandler.OnVerifyParameters(Paso, true);
            }
        }
    }

    void OnRowUpdating(IDictionary<string, object> dataItem, IDictionary<string, object> newValues)
    {
        if (IsProcessed)
        {
            return;
        }
        // A row that is not found in the list, or new values that CreateItem turns into an empty
        // item, leave the list unchanged. Otherwise the row is replaced in place, so the grid
        // keeps its order.
        var index = ListaParametros.IndexOf(dataItem);
        if (index >= 0)
        {
            var item = ParametrosHelper.CreateItem(newValues);
            if (item.Count > 0)
            {
                ListaParametros.RemoveAt(index);
                ListaParametros.Insert(index, item);
            }
        }
    }

    void OnRowInserting(IDictionary<string, object> newValues)
    {
        var item = ParametrosHelper.CreateItem(newValues);
        if (item.Count > 0)
        {
            // If no list is set yet, a new list is created to hold the row.
            ListaParametros ??= [];
            ListaParametros.Add(item);
        }
    }

    protected void AddRow()
    {
        NewRow = true;
        var row = CreateNewRow();
        SetupValues(row);
    }

    private Dictionary<string, object> CreateNewRow()
    {
        Dictionary<string, object> item = [];
        // The new row holds a default value for every parameter in the set, including ones the
        // grid does not show.
        foreach (var parametro in Parametros)
        {
            var valor = ParametroInfoEx.GetDefaultValue(parametro.Tipo);
            if (!item.ContainsKey(parametro.DefinicionParametro))
            {
                item.Add(parametro.DefinicionParametro, valor);
            }
        }

        return item;
    }

    protected void ViewRow(IDictionary<string, object> selectedItem)
    {
        SetupValues(selectedItem);
    }

    protected void EditRow(IDictionary<string, object> selectedItem)
    {
        SetupValues(selectedItem);
    }

    protected void DeleteRow(IDictionary<string, object> selectedItem)
    {
        OnRowRemoving(selectedItem);
    }

    private void SetupValues(IDictionary<string, object> selectedItem)
    {
        if (selectedItem is null)
        {
            return;
        }

        foreach (var dato in selectedItem)
        {
            // Keys with no matching parameter are skipped instead of failing.
            var parametro = Parametros.Find(x => x.DefinicionParametro == dato.Key);
            parametro.Valor = dato.Value ?? ParametroInfoEx.GetDefaultValue(parametro.Tipo);
            // Parameters backed by a value list also get their display text set to match the
            // chosen value.
            if (parametro.ParametroValores?.Count > 0)
            {
                parametro.Texto = parametro.Valor?.ToString();
            }
        }

        SelectedItem = selectedItem;
        Editing = true;
    }

    protected void OnProcessCompleted(List<ParametroInfoEx> parametros, bool canceled)
    {
        Editing = false;
        // Only parameters marked Entrada are read back, so the saved row holds the editor's input
        // fields.
        if (!canceled && !Paso.IsProcessed)
        {
            var dataItem = new Dictionary<string, object>();
            foreach (var parametro in parametros.Where(x => x.Entrada))
            {
                dataItem.Add(parametro.DefinicionParametro, parametro.Valor);
            }

            if (!IsProcessed)
            {
                // NewRow, set by AddRow, decides between inserting and replacing SelectedItem.
                if (NewRow)
                {
                    OnRowInserting(dataItem);
                }
                else
                {
                    OnRowUpdating(SelectedItem, dataItem);
                }
            }

            Grid.Refresh();
            OnPropertyChanged("Row");
        }

        // NewRow is reset on every close, cancelled or not, so the next save through the popup is
        // treated as an edit unless AddRow runs again.
        NewRow = false;
        InvokeAsync(StateHasChanged);
    }

    protected void OnRowClick(DataGridRowClickEventArgs<IDictionary<string, object>> args)
    {
        // A click count of two means a double-click, which opens the row for editing.
        if (args.MouseEventArgs.Detail == 2)
        {
            EditRow(args.DataItem);
            InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Keeps the rows of the last parsed paste between calls.
    /// </summary>
    IList<string[]> _clipboardContent = [];
    /// <summary>
    /// Chooses the clipboard parser in FillTable. With "text" the plain-text parser is used.
    /// </summary>
    private readonly string _parserType = "text";

    protected async Task FillTable(IEnumerable<IDictionary<string, string>> content)
    {
        // Only a paste that arrives as exactly one content entry is handled.
        if (content == null || content.Count() != 1)
        {
            return;
        }

        var pasteData = content.ElementAt(0);
        IClipboardContentParser parser = null;
        switch (_parserType)
        {
            case "text":
                parser = new ClipboardTextContentParser();
                break;
            case "html":
                parser = new ClipboardHtmlContentParser();
                break;
        }
        // The entry maps clipboard formats to their data. Each format the parser accepts is
        // parsed, and the last one parsed wins.
        foreach (var elem in pasteData)
        {
            if (parser.CanParse(elem.Key))
                _clipboardContent = await parser.GetRows(elem.Value);
        }
        var campos = Parametros.GetParametrosMostrar(Paso).ToList();
        // The paste is applied only when its first row has exactly one cell per shown parameter.
        if (_clipboardContent.Count > 0 && _clipboardContent[0].Length == campos?.Count)
        {
            // Existing rows become tab-joined strings for duplicate checks. The query is not
            // materialized, so each Contains re-reads the list and also sees rows inserted earlier
            // in this paste.
            var rows = ListaParametros.Select(x => string.Join('\t', x.Values.Select(v => v?.ToString()))).AsEnumerable();
            var index = 0;
            foreach (var fila in _clipboardContent)
            {
                IDictionary<string, object> data = new Dictionary<string, object>();
                // Cells beyond the shown parameters, such as the empty one after a trailing tab,
                // are ignored.
                for (var i = 0; i < fila.Length && i < campos.Count; i++)
                {
                    var campo = campos[i];
                    var valor = fila[i];
                    data.Add(campo.DefinicionParametro, valor);
                }

                var row = string.Join('\t', data.Values);
                // A pasted row that is new is added when adding is allowed. A duplicate, or any
                // row when adding is blocked, instead overwrites existing rows in order from the
                // first. For example, three pasted lines on a two-row grid that cannot grow update
                // rows 1 and 2, and the third line is dropped.
                if (!rows.Contains(row) && CanAddRows)
                {
                    OnRowInserting(data);
                }
                else
                {
                    if (index < ListaParametros.Count)
                    {
                        var dataRow = ListaParametros[index];
                        index++;
                        OnRowUpdating(dataRow, data);
                    }
                }
            }
            OnPropertyChanged("Row");
        }
    } 
}
