/*
 * Maps workflow.wub_WorkflowUbicacion, a location defined inside one Workflow; UbicacionPaso rows
 * link it to an Ubicacion.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("wub_WorkflowUbicacion", Schema = "workflow")]
[Index("WorkflowId", "Nombre", Name = "ix_wub_Nombre", IsUnique = true)]
public class WorkflowUbicacion
{
    [Key]
    [Column("wub_Id")]
    public int WorkflowUbicacionId { get; set; }
    [Required]
    [Column("wub_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("wub_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    /// <summary>
    /// Non-nullable, so every location belongs to exactly one workflow.
    /// </summary>
    [Column("wor_Id")]
    public int WorkflowId { get; set; }

    [ForeignKey("WorkflowId")]
    [InverseProperty("WorkflowUbicacion")]
    public virtual Workflow Workflow { get; set; }
    [InverseProperty("WorkflowUbicacion")]
    public virtual ICollection<UbicacionPaso> UbicacionPaso { get; set; } = new List<UbicacionPaso>();
}
