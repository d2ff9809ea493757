/*
 * Backs a Blazor page that edits an in-memory list of column definitions, FilasTabla, in a
 * DevExpress data grid. OnInitialized reads the InlineEdit setting and seeds ten sample rows. The
 * grid's remove, update and insert callbacks then change FilasTabla, finding rows by Nombre, the
 * grid's key field. Updated and inserted rows are rebuilt from name-to-value dictionaries by a
 * JSON round-trip, so the list entry is replaced by a new object. Grid is assigned only once the
 * grid has rendered, so the methods that call it need the component rendered first.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using PruebaConcepto.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace PruebaConcepto.Pages.TablasReferencia
{
    public partial class CrearTablaReferenciaInline : ComponentBase, System.ComponentModel.INotifyPropertyChanged
    {
    public DevExpress.Blazor.DxDataGrid<PruebaConcepto.Models.FilaTabla> Grid;

    public List<PruebaConcepto.Models.FilaTabla> FilasTabla { get; set; } = new List<PruebaConcepto.Models.FilaTabla>();
    public string NombreTabla { get; set; }

    public List<TipoColumna> TiposColumna
    {
        get
        {
            // Builds a new list of every TipoColumna value, in declaration order, on each read.
            return Enum.GetValues(typeof(TipoColumna)).Cast<TipoColumna>().ToList();
        }
    }
    /// <summary>
    /// Fixed for the life of the component instance, so each instance's grid gets its own id.
    /// </summary>
    private readonly string _guid = $"{Guid.NewGuid()}";
    protected string GridId {
      get {
        return _guid;
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    protected PruebaConcepto.Models.FilaTabla SelectedItem { get; set; }


  public bool InlineEdit { get; set; }

  [Inject]
  protected IConfiguration Configuration { get; set; }

  protected override void OnInitialized()
  {
    // Falls back to false when the setting is absent.
    InlineEdit = Configuration.GetValue<bool>(@"InlineEdit", false);
    base.OnInitialized();

    for (int i = 0; i < 10; i++)
    {
        // Seeds rows with ids 1 to 10 and PermitirNulos true for even i. The type index cycles
        // over all but the last enum value: with four values, i = 5 gives 5 % 3 = 2.
        FilasTabla.Add(new Models.FilaTabla(i + 1)
        {
            Nombre = $"Nombre{i}",
            TipoColumna = TiposColumna[i % (TiposColumna.Count - 1)],
            PermitirNulos = i % 2 == 0 

        });
    }

  }
  protected void CreateTable() {
  }
  protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "") {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  protected void OnRowRemoving(Models.FilaTabla dataItem)
  {
    FilasTabla.Remove(dataItem);
    Grid.Refresh();
    StateHasChanged();
    OnPropertyChanged("Rows");
  }
  protected void OnRowUpdating(Models.FilaTabla dataItem, IDictionary<string, object> newValues)
  {
    // When several rows share a Nombre the first one wins; with no match the list is left
    // unchanged.
    var myDataItem = FilasTabla.FirstOrDefault(x => x.Nombre == dataItem.Nombre);
    if (myDataItem is not null)
    {
      // newValues holds only the edited fields, so they are laid over the row's current values.
      var valores = CreateRowData(myDataItem);
      foreach (var valor in newValues) valores[valor.Key] = valor.Value;
      // The merged values become a fresh FilaTabla that takes the old row's place in the list.
      var newDataItem = CreateDataItem<Models.FilaTabla>(valores);
      UpdateDataItem(myDataItem, newDataItem);
    }
  }
  protected void OnRowInserting(IDictionary<string, object> newValues)
  {
    var newDataItem = CreateDataItem<Models.FilaTabla>(newValues);
    FilasTabla.Add(newDataItem);
    StateHasChanged();
  }
  protected void AddRow()
  {
    Grid.StartRowEdit(null);
  }
  protected void ViewRow(Models.FilaTabla selectedItem)
  {
    SetupValues(selectedItem);
  }
  protected void EditRow(Models.FilaTabla selectedItem)
  {
    Grid.StartRowEdit(selectedItem);
  }
  protected void DeleteRow(Models.FilaTabla selectedItem)
  {
     OnRowRemoving(selectedItem);
     }
    protected async Task StopEditingAsync(Models.FilaTabla dataItem, bool shouldBeSaved)
    {
        if (shouldBeSaved)
        {
            // With shouldBeSaved, the row passed in was already edited in place by the cell
            // bindings, so it is written back at its own index.
            var myDataItem = FilasTabla.FirstOrDefault(x => x.Nombre == dataItem.Nombre);
            UpdateDataItem(myDataItem, dataItem);
        }
        dataItem.IsInEditMode = false;
        await Grid.Refresh();
        await InvokeAsync(StateHasChanged);
    }

    protected void OnRowClick(DataGridRowClickEventArgs<Models.FilaTabla> args)
  {
    // A Detail of 2 is a double click, which opens the grid's row editor.
    if (args.MouseEventArgs.Detail == 2)
    {
      EditRow(args.DataItem);
    }
  }
  void UpdateDataItem(Models.FilaTabla oldDataItem, Models.FilaTabla newDataItem)
  {
    if (oldDataItem is not null)
    {
      // oldDataItem was taken from FilasTabla, so IndexOf finds its position.
      var index = FilasTabla.IndexOf(oldDataItem);
      FilasTabla[index] = newDataItem;
      StateHasChanged();
    }
  }
  Models.FilaTabla CreateNewRow()
  {
    // The new id is the current maximum plus one; ids 1 to 10 give 11, and an empty FilasTabla
    // gives 1.
    var newRow = new Models.FilaTabla(FilasTabla.Select(x => x.FilaTablaId).DefaultIfEmpty().Max() + 1);
    // The list receives a JSON copy built from these values, not newRow itself.
    var values = CreateRowData(newRow);
    OnRowInserting(values);
    return newRow;
  }
  Dictionary<string, object> SetupValues(Models.FilaTabla selectedItem)
  {
    if (selectedItem == null)
    {
      return null;
    }
    SelectedItem = selectedItem;
    return CreateRowData(selectedItem);
  }
  static Dictionary<string, object> CreateRowData<T>(T dataItem)
  {
    // Reads every public instance property of the runtime type into a dictionary keyed by property
    // name.
    return dataItem.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).
            ToDictionary(prop => prop.Name, prop => prop.GetValue(dataItem, null));
  }
  static T CreateDataItem<T>(IDictionary<string, object> newValues)
  {
    // Keys missing from newValues leave the new object's properties at the values its construction
    // gives them.
    var serializedNewValues = System.Text.Json.JsonSerializer.Serialize(newValues);
    return System.Text.Json.JsonSerializer.Deserialize<T>(serializedNewValues);
  }
    }
}
