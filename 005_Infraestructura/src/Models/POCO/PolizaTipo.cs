/*
 * Maps producto.pti_PolizaTipo to an EF Core lookup entity with a name and a description. Each
 * Producto points to one through its required PolizaTipoId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

[Table("pti_PolizaTipo", Schema = "producto")]
public class PolizaTipo
{
    [Key]
    [Column("pti_Id")]
    public int PolizaTipoId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("pti_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("pti_Descripcion")]
    public string Descripcion { get; set; } = null!;

    /// <summary>
    /// Filled from the Producto rows whose PolizaTipoId equals this key. It starts empty on new
    /// instances.
    /// </summary>
    [InverseProperty("PolizaTipo")]
    public virtual ICollection<Producto> Producto { get; set; } = new List<Producto>();
}
