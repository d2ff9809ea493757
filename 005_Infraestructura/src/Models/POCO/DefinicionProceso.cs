/*
 * Maps producto.dpr_DefinicionProceso, which ties a Definicion to a Proceso and a Workflow through
 * three required foreign keys and owns the DefinicionTarea rows listed in its collection.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// The unique ix_dpr_Nombre index covers DefinicionId and Nombre, so names only have to differ
/// within one Definicion. Two processes with the same name under different definitions are allowed.
/// </summary>
[Table("dpr_DefinicionProceso", Schema = "producto")]
[Index(nameof(DefinicionProceso.DefinicionId), nameof(DefinicionProceso.Nombre), Name = "ix_dpr_Nombre", IsUnique = true)]
public class DefinicionProceso
{
    [Key]
    [Column("dpr_Id")]
    public int DefinicionProcesoId { get; set; }
    [Required]
    [Column("dpr_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("dpr_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    /// <summary>
    /// None of these three keys is nullable, so EF Core treats each relation as required, and a row
    /// cannot be saved without all of them.
    /// </summary>
    [Column("def_Id")]
    public int DefinicionId { get; set; }
    [Column("prc_Id")]
    public int ProcesoId { get; set; }
    [Column("wor_Id")]
    public int WorkflowId { get; set; }

    [ForeignKey(nameof(DefinicionId))]
    [InverseProperty(nameof(Models.POCO.Definicion.DefinicionProceso))]
    public virtual Definicion Definicion { get; set; }

    [ForeignKey(nameof(ProcesoId))]
    [InverseProperty(nameof(Models.POCO.Proceso.DefinicionProceso))]
    public virtual Proceso Proceso { get; set; }

    [ForeignKey(nameof(WorkflowId))]
    [InverseProperty(nameof(Models.POCO.Workflow.DefinicionProceso))]
    public virtual Workflow Workflow { get; set; }
    [InverseProperty(nameof(Models.POCO.DefinicionTarea.DefinicionProceso))]
    public virtual ICollection<DefinicionTarea> DefinicionTarea { get; set; } = new List<DefinicionTarea>();
}
