/*
 * Maps producto.def_Definicion, a row that can hang from a Paquete, a Producto or a Plan through
 * three nullable foreign keys, and that owns the DefinicionProceso rows listed in its collection.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("def_Definicion", Schema = "producto")]
public class Definicion
{
    [Key]
    [Column("def_Id")]
    public int DefinicionId { get; set; }
    /// <summary>
    /// All three keys are nullable, and this class enforces no rule on how many are set, so any
    /// combination maps, including none at all.
    /// </summary>
    [Column("paq_Id")]
    public int? PaqueteId { get; set; }
    [Column("pro_Id")]
    public int? ProductoId { get; set; }
    [Column("pla_Id")]
    public int? PlanId { get; set; }
    
    [ForeignKey(nameof(PaqueteId))]
    [InverseProperty(nameof(Models.POCO.Paquete.Definicion))]
    public virtual Paquete Paquete { get; set; }

    [ForeignKey(nameof(PlanId))]
    [InverseProperty(nameof(Models.POCO.Plan.Definicion))]
    public virtual Plan Plan { get; set; }

    [ForeignKey(nameof(ProductoId))]
    [InverseProperty(nameof(Models.POCO.Producto.Definicion))]
    public virtual Producto Producto { get; set; }
    [InverseProperty(nameof(Models.POCO.DefinicionProceso.Definicion))]
    public virtual ICollection<DefinicionProceso> DefinicionProceso { get; set; } = new List<DefinicionProceso>();
}
