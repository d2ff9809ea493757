/*
 * Maps producto.cin_ClaseInteres, an entity tied to one Producto through the required pro_Id key
 * and linked to plan coverages through AmparoInteres rows.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// The unique ix_cin_Nombre index covers ProductoId and Nombre together, so a name may repeat
/// across products but not within one. For example, two rows with the same Nombre under pro_Id 1
/// clash, while the same name under pro_Id 1 and pro_Id 2 is allowed.
/// </summary>
[Table("cin_ClaseInteres", Schema = "producto")]
[Index(nameof(ClaseInteres.ProductoId), nameof(ClaseInteres.Nombre), Name = "ix_cin_Nombre", IsUnique = true)]
public class ClaseInteres
{
    [Key]
    [Column("cin_Id")]
    public int ClaseInteresId { get; set; }
    [Required]
    [Column("cin_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("cin_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [Column("pro_Id")]
    public int ProductoId { get; set; }

    [ForeignKey(nameof(ProductoId))]
    [InverseProperty(nameof(Producto.ClaseInteres))]
    public virtual Producto Producto { get; set; }
    [InverseProperty(nameof(Models.POCO.AmparoInteres.ClaseInteres))]
    public virtual ICollection<AmparoInteres> AmparoInteres { get; set; } = new List<AmparoInteres>();
}
