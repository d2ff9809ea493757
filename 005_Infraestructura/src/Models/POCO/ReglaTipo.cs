/*
 * Maps producto.rti_ReglaTipo to an EF Core lookup entity. Each DefinicionRegla references exactly
 * one through its required ReglaTipoId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

[Table("rti_ReglaTipo", Schema = "producto")]
public class ReglaTipo
{
    [Key]
    [Column("rti_Id")]
    public int ReglaTipoId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("rti_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("rti_Descripcion")]
    public string Descripcion { get; set; } = null!;

    /// <summary>
    /// Paired with DefinicionRegla.ReglaTipo. It starts as an empty list.
    /// </summary>
    [InverseProperty("ReglaTipo")]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();
}
