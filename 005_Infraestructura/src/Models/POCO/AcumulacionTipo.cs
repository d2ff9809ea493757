/*
 * Maps the producto.aut_AcumulacionTipo table as an Entity Framework Core lookup entity with a
 * required name and description, and gathers the DefinicionRegla rows that point to it.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("aut_AcumulacionTipo", Schema = "producto")]
public class AcumulacionTipo
{
    [Key]
    [Column("aut_Id")]
    public int AcumulacionTipoId { get; set; }
    [Required]
    [Column("aut_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("aut_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    /// <summary>
    /// Inverse side of DefinicionRegla.AcumulacionTipo; it starts as an empty list so new instances
    /// can be added to without a null check.
    /// </summary>
    [InverseProperty(nameof(Models.POCO.DefinicionRegla.AcumulacionTipo))]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();
}
