/*
 * Maps producto.att_AtributoTipo as an EF Core lookup entity with a required name and description,
 * and collects the DefinicionRegla rows that reference it through DefinicionRegla.AtributoTipo.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("att_AtributoTipo", Schema = "producto")]
public class AtributoTipo
{
    [Key]
    [Column("att_Id")]
    public int AtributoTipoId { get; set; }
    [Required]
    [Column("att_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("att_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [InverseProperty(nameof(Models.POCO.DefinicionRegla.AtributoTipo))]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();
}
