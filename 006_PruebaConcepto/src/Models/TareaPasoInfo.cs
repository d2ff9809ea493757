namespace PruebaConcepto.Models;

/// <summary>
/// Un paso del workflow con una de sus transiciones (RecordId → DestinoId; 0 sin destino) y, en la
/// grilla del workflow, la tarea que un producto ejecuta en él.
/// </summary>
public record TareaPasoInfo(int RecordId, string Paso, TipoPaso TipoPaso, int OrigenId, int DestinoId, int ProductoId = 0, string Tarea = null)
{
    public int Orden { get; set; }
}

public record PasoTransicionInfo(int PasoId, int DestinoId);

public record PasoEntityInfo(int PasoId, string Nombre);

public record TareaProceso(int TareaId, string Tarea, List<TareaAlcance> TareaAlcance);

/// <summary>
/// Un producto de un paquete con sus planes; Index es su posición en la lista.
/// </summary>
public record ProductoPlan(int ProductoId, string Producto, int Index, List<PlanInfo> PlanInfos);

public record PlanInfo(int Id, string Plan = null)
{
    public int PlanId => Id;
}
