/*
 * Holds one task rule: its id, display name and rule text, all settable after construction.
 */
namespace PruebaConcepto.Models
{
    public class TareaRegla
    {
        public TareaRegla(int reglaId, string nombre, string regla)
        {
            ReglaId = reglaId;
            Nombre = nombre;
            Regla = regla;
        }
        public int ReglaId { get; set; }
        public string Nombre { get; set; }
        public string Regla { get; set; }
    }
}
