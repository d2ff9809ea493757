/*
 * Maps producto.amp_Amparo as an EF Core entity with a required name and description; it is linked
 * to plans through the PlanAmparo rows collected in its list.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// When the schema is built from this model, the unique ix_amp_Nombre index makes a second Amparo
/// with an existing Nombre fail at the database on save.
/// </summary>
[Table("amp_Amparo", Schema = "producto")]
[Index(nameof(Amparo.Nombre), Name = "ix_amp_Nombre", IsUnique = true)]
public class Amparo
{
    [Key]
    [Column("amp_Id")]
    public int AmparoId { get; set; }
    [Required]
    [Column("amp_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("amp_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [InverseProperty(nameof(Models.POCO.PlanAmparo.Amparo))]
    public virtual ICollection<PlanAmparo> PlanAmparo { get; set; } = new List<PlanAmparo>();
}
