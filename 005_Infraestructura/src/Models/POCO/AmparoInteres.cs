/*
 * Maps producto.ain_AmparoInteres, a link row that joins a ClaseInteres to a PlanAmparo through
 * two nullable foreign keys, so either side may be absent.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("ain_AmparoInteres", Schema = "producto")]
public class AmparoInteres
{
    [Key]
    [Column("ain_Id")]
    public int AmparoInteresId { get; set; }
    /// <summary>
    /// Nullable, so a row may exist with no ClaseInteres, and the ClaseInteres navigation then
    /// stays null.
    /// </summary>
    [Column("cin_Id")]
    public int? ClaseInteresId { get; set; }
    [Column("pam_Id")]
    public int? PlanAmparoId { get; set; }

    [ForeignKey(nameof(ClaseInteresId))]
    [InverseProperty(nameof(ClaseInteres.AmparoInteres))]
    public virtual ClaseInteres ClaseInteres { get; set; }

    [ForeignKey(nameof(PlanAmparoId))]
    [InverseProperty(nameof(Models.POCO.PlanAmparo.AmparoInteres))]
    public virtual PlanAmparo PlanAmparo { get; set; }
}
