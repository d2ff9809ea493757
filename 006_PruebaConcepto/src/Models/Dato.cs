/*
 * Positional record linking an entity to its workflow, product, plan, Amparo and process;
 * PaqueteId and Paquete are settable, defaulting to -1 and empty.
 */
namespace PruebaConcepto.Models;

public record Dato(EntityInfo EntityInfo, int WorkflowId, string Workflow, int ProductoId, string Producto, int PlanId, string Plan, int AmparoId, string Amparo, string DefinicionProceso, string Proceso)
{
    public int PaqueteId { get; set; } = -1;
    public string Paquete { get; set; } = "";
}
