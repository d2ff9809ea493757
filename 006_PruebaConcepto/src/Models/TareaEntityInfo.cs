/*
 * Extends EntityInfo with an order, an optional step and a step type, and derives whether the task
 * is active from that step.
 */
namespace PruebaConcepto.Models
{
    public class TareaEntityInfo: EntityInfo
    {
        public int Orden { get; set; }
        public bool Activo { get; set; }
        public PasoEntityInfo? Paso { get; set; }
        public TipoPaso TipoPaso { get; set; }
        public TareaEntityInfo(int orden, PasoEntityInfo? paso, EntityInfo entityInfo, TipoPaso tipoPaso) : base(entityInfo)
        {
            Orden = orden;
            // A null Paso or an empty Nombre gives false, and later changes to Paso do not update
            // Activo.
            Activo = !string.IsNullOrEmpty(paso?.Nombre);
            Paso = paso;
            TipoPaso = tipoPaso;
        }
    }
}
