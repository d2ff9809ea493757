/*
 * Maps producto.pam_PlanAmparo, the row that attaches one Amparo to one Plan and flags whether it
 * is the principal one. It is also the parent of AmparoInteres, DefinicionParametro and
 * DefinicionRegla rows; on the DefinicionRegla side that link is optional.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

[Table("pam_PlanAmparo", Schema = "producto")]
public class PlanAmparo
{
    [Key]
    [Column("pam_Id")]
    public int PlanAmparoId { get; set; }

    /// <summary>
    /// No constraint in this model limits how many rows of one plan have EsPrincipal set to true.
    /// </summary>
    [Column("pam_EsPrincipal")]
    public bool EsPrincipal { get; set; }

    [Column("pla_Id")]
    public int PlanId { get; set; }

    [Column("amp_Id")]
    public int AmparoId { get; set; }

    [ForeignKey("AmparoId")]
    [InverseProperty("PlanAmparo")]
    public virtual Amparo Amparo { get; set; } = null!;

    [InverseProperty("PlanAmparo")]
    public virtual ICollection<AmparoInteres> AmparoInteres { get; set; } = new List<AmparoInteres>();

    [InverseProperty("PlanAmparo")]
    public virtual ICollection<DefinicionParametro> DefinicionParametro { get; set; } = new List<DefinicionParametro>();

    [InverseProperty("PlanAmparo")]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();

    [ForeignKey("PlanId")]
    [InverseProperty("PlanAmparo")]
    public virtual Plan Plan { get; set; } = null!;
}
