using DevExpress.Blazor;
using Kernel.Helpers.Extensions;
using Microsoft.AspNetCore.Components;
using PruebaConcepto.Models;

namespace PruebaConcepto.Components.Definiciones;

/// <summary>
/// Parámetros de una tarea en un alcance (y agrupación). Las filas se editan en memoria y
/// "Guardar parámetros" las envía, con las eliminadas, a ValvitoService.GuardarParametros.
/// </summary>
public partial class ParametrosGrid : ComponentBase<ParametrosGrid>
{
    [Parameter] public List<TareaParametro> TareaParametros { get; set; }
    [Parameter] public int TareaId { get; set; }
    [Parameter] public int? AgrupacionId { get; set; }
    [Parameter] public int AlcanceId { get; set; }

    protected DxDataGrid<TareaParametro> Grid { get; set; }
    protected FormTareaParametroEditContext EditContext { get; set; }
    protected List<EntityInfo> Listas { get; set; }
    protected List<TareaParametro> DeletedItems { get; } = [];
    protected bool IsChanged { get; set; }
    protected bool ShowListaPopup { get; set; }

    protected override void RefreshData(bool stateHasChanged)
    {
        Listas = ValvitoService.GetParametrosLista();
    }

    /// <summary>
    /// La lista de valores del parámetro tal como la trae el catálogo (con su nombre).
    /// </summary>
    protected EntityInfo GetLista(TareaParametro parametro) =>
        Listas?.FirstOrDefault(x => x.RecordId == parametro?.ParametroLista?.RecordId);

    protected void OnRowEditStarting(TareaParametro dataItem) =>
        EditContext = new FormTareaParametroEditContext(dataItem, dataItem?.DefinicionParametroId ?? 0);

    protected void OnRowClick(DataGridRowClickEventArgs<TareaParametro> args)
    {
        // Un doble clic abre la fila para edición.
        if (args.MouseEventArgs.Detail == 2)
            Grid.StartRowEdit(args.DataItem);
    }

    protected async Task HandleValidSubmit()
    {
        EditContext.IsChanged = true;
        EditContext.DataItem.CopyObjectProperties(EditContext);
        TareaParametros ??= [];
        if (!TareaParametros.Contains(EditContext.DataItem))
            TareaParametros.Add(EditContext.DataItem);
        IsChanged = true;
        await Grid.CancelRowEdit();
    }

    protected void OnRowRemoving(TareaParametro dataItem)
    {
        // Solo las filas ya guardadas se eliminan en la base de datos.
        if (TareaParametros.Remove(dataItem))
        {
            if (!dataItem.IsNewRow) DeletedItems.Add(dataItem);
            IsChanged = true;
        }
    }

    protected void SaveData()
    {
        try
        {
            // El servicio limpia las eliminadas y las marcas de cambio de las filas guardadas.
            ValvitoService.GuardarParametros(TareaId, AlcanceId, AgrupacionId, TareaParametros, DeletedItems);
            IsChanged = false;
        }
        catch (Exception e)
        {
            ErrorHandler.ProcessError(e.Message, "Error en el proceso");
        }
    }
}
