/*
 * Maps workflow.upa_UbicacionPaso, which pairs an Ubicacion with a WorkflowUbicacion; Paso rows in
 * turn point to this pairing through their UbicacionPaso navigation.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("upa_UbicacionPaso", Schema = "workflow")]
public class UbicacionPaso
{
    [Key]
    [Column("upa_Id")]
    public int UbicacionPasoId { get; set; }
    [Column("ubi_Id")]
    public int UbicacionId { get; set; }
    /// <summary>
    /// Column wub_Id holds the WorkflowUbicacion key, with the same column name as the key in
    /// wub_WorkflowUbicacion.
    /// </summary>
    [Column("wub_Id")]
    public int WorkflowUbicacionId { get; set; }

    [ForeignKey("UbicacionId")]
    [InverseProperty("UbicacionPaso")]
    public virtual Ubicacion Ubicacion { get; set; }
    [ForeignKey("WorkflowUbicacionId")]
    [InverseProperty("UbicacionPaso")]
    public virtual WorkflowUbicacion WorkflowUbicacion { get; set; }
    /// <summary>
    /// Paso rows that point to this pairing; the list is empty on a new instance.
    /// </summary>
    [InverseProperty("UbicacionPaso")]
    public virtual ICollection<Paso> Paso { get; set; } = new List<Paso>();
}
