/*
 * Maps workflow.pas_Paso to an EF Core entity: a step within a Workflow, with a required TipoPaso,
 * Rol and UbicacionPaso and an optional SubWorkflow. Transicion rows connect steps through two
 * separate collections, one for each end of the transition, and TareaPaso rows attach task
 * definitions to the step.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

[Table("pas_Paso", Schema = "workflow")]
public class Paso
{
    [Key]
    [Column("pas_Id")]
    public int PasoId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("pas_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("pas_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [Column("tpp_Id")]
    public int TipoPasoId { get; set; }

    [Column("rol_Id")]
    public int RolId { get; set; }

    [Column("upa_Id")]
    public int UbicacionPasoId { get; set; }

    /// <summary>
    /// Paso references Workflow twice, through wor_WorkflowId and wor_SubWorkflowId. The two
    /// navigations below use distinct InverseProperty names (PasoWorkflow and PasoSubWorkflow) so
    /// EF Core can keep the relationships apart.
    /// </summary>
    [Column("wor_WorkflowId")]
    public int WorkflowId { get; set; }

    /// <summary>
    /// Nullable, so a step may have no SubWorkflow, while WorkflowId is always required.
    /// </summary>
    [Column("wor_SubWorkflowId")]
    public int? SubWorkflowId { get; set; }

    [ForeignKey("RolId")]
    [InverseProperty("Paso")]
    public virtual Rol Rol { get; set; } = null!;

    [InverseProperty("Paso")]
    public virtual ICollection<TareaPaso> TareaPaso { get; set; } = new List<TareaPaso>();

    /// <summary>
    /// Transicion has two Paso navigations, PasoInicial and PasoFinal. These two collections split
    /// its rows by which end of the transition this step is on.
    /// </summary>
    [InverseProperty("PasoFinal")]
    public virtual ICollection<Transicion> TransicionPasoFinal { get; set; } = new List<Transicion>();

    [InverseProperty("PasoInicial")]
    public virtual ICollection<Transicion> TransicionPasoInicial { get; set; } = new List<Transicion>();

    [ForeignKey("SubWorkflowId")]
    [InverseProperty("PasoSubWorkflow")]
    public virtual Workflow? SubWorkflow { get; set; }

    [ForeignKey("TipoPasoId")]
    [InverseProperty("Paso")]
    public virtual TipoPaso TipoPaso { get; set; } = null!;

    [ForeignKey("UbicacionPasoId")]
    [InverseProperty("Paso")]
    public virtual UbicacionPaso UbicacionPaso { get; set; } = null!;

    [ForeignKey("WorkflowId")]
    [InverseProperty("PasoWorkflow")]
    public virtual Workflow Workflow { get; set; } = null!;
}
