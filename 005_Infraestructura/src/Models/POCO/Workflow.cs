/*
 * Maps workflow.wor_Workflow, whose rows form a tree through the self-referencing WorkflowPadreId
 * key, with WorkflowPadre as the parent and InverseWorkflowPadre as the children; Paso points here
 * twice, once through its Workflow navigation and once through SubWorkflow, so the two Paso
 * collections name different inverse navigations.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("wor_Workflow", Schema = "workflow")]
[Index("Nombre", Name = "ix_wor_Nombre", IsUnique = true)]
public class Workflow
{
    [Key]
    [Column("wor_Id")]
    public int WorkflowId { get; set; }
    [Required]
    [Column("wor_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("wor_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    /// <summary>
    /// Null marks a workflow that has no parent.
    /// </summary>
    [Column("wor_WorkflowPadreId")]
    public int? WorkflowPadreId { get; set; }

    [InverseProperty("Workflow")]
    public virtual ICollection<DefinicionProceso> DefinicionProceso { get; set; } = new List<DefinicionProceso>();
    [InverseProperty("WorkflowPadre")]
    public virtual ICollection<Workflow> InverseWorkflowPadre { get; set; } = new List<Workflow>();
    /// <summary>
    /// Paso rows whose SubWorkflow is this workflow, kept apart from PasoWorkflow below, which
    /// lists the Paso rows whose Workflow is this one.
    /// </summary>
    [InverseProperty("SubWorkflow")]
    public virtual ICollection<Paso> PasoSubWorkflow { get; set; } = new List<Paso>();
    [InverseProperty("Workflow")]
    public virtual ICollection<Paso> PasoWorkflow { get; set; } = new List<Paso>();
    [InverseProperty("Workflow")]
    public virtual ICollection<WorkflowUbicacion> WorkflowUbicacion { get; set; } = new List<WorkflowUbicacion>();
    [ForeignKey("WorkflowPadreId")]
    [InverseProperty("InverseWorkflowPadre")]
    public virtual Workflow WorkflowPadre { get; set; }
}
