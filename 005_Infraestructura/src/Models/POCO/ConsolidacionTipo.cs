/*
 * Maps producto.cti_ConsolidacionTipo as an EF Core lookup entity with a required name and
 * description. Each DefinicionParametro points to one of these rows through its non-nullable
 * cti_Id, and the collection here is the inverse side of that reference.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("cti_ConsolidacionTipo", Schema = "producto")]
public class ConsolidacionTipo
{
    [Key]
    [Column("cti_Id")]
    public int ConsolidacionTipoId { get; set; }
    [Required]
    [Column("cti_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("cti_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [InverseProperty(nameof(Models.POCO.DefinicionParametro.ConsolidacionTipo))]
    public virtual ICollection<DefinicionParametro> DefinicionParametro { get; set; } = new List<DefinicionParametro>();
}
