/*
 * Describes one workflow step, with a settable processed flag and task ids.
 */
using System.Collections.Generic;

namespace PruebaConcepto.Models
{
    public record PasoInfo(int PasoId, string NombrePaso, TipoPaso TipoPaso)
    {
        public bool IsProcessed { get; set; }
        public List<int> TareaIds { get; set; }
    }
}
