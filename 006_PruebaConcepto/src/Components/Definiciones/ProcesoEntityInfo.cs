/*
 * Adds the owning process id to the record, name and entity data kept by EntityInfo.
 */
using PruebaConcepto.Models;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace PruebaConcepto.Components.Definiciones
{
    public class ProcesoEntityInfo(int procesoId, int recordId, string nombre, Entity entity) :
        EntityInfo(recordId, nombre, entity)
    {
        public int ProcesoId { get; } = procesoId;
    }
}
