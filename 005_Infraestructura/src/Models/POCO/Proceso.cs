/*
 * Maps producto.prc_Proceso to an EF Core entity that holds a name and a description, with a
 * collection of the DefinicionProceso rows that reference it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

/// <summary>
/// Unlike Producto and Paquete, Nombre has no unique index here.
/// </summary>
[Table("prc_Proceso", Schema = "producto")]
public class Proceso
{
    [Key]
    [Column("prc_Id")]
    public int ProcesoId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("prc_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("prc_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [InverseProperty("Proceso")]
    public virtual ICollection<DefinicionProceso> DefinicionProceso { get; set; } = new List<DefinicionProceso>();
}
