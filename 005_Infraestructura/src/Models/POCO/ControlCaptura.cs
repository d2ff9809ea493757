/*
 * Maps producto.cca_ControlCaptura as an EF Core lookup entity with a required name and
 * description. DefinicionParametro refers to it through the nullable cca_Id, so only parameters
 * that set that key appear in the collection here.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("cca_ControlCaptura", Schema = "producto")]
public class ControlCaptura
{
    [Key]
    [Column("cca_Id")]
    public int ControlCapturaId { get; set; }
    [Required]
    [Column("cca_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("cca_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [InverseProperty(nameof(Models.POCO.DefinicionParametro.ControlCaptura))]
    public virtual ICollection<DefinicionParametro> DefinicionParametro { get; set; } = new List<DefinicionParametro>();
}
