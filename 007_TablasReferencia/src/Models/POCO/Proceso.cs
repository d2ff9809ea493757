/*
 * Maps pro_Proceso in the default schema, one run of a process with a 64-bit id. It records a
 * required state and type, a start time, an optional end time and percentage, and the users who
 * ran and ended it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

[Table("pro_Proceso")]
public class Proceso
{
    [Key]
    [Column("pro_Id")]
    public long ProcesoId { get; set; }
    [Column("pet_Id")]
    public int ProcesoEstadoId { get; set; }
    [Column("pti_Id")]
    public int ProcesoTipoId { get; set; }
    [Column("pro_FechaInicio", TypeName = "datetime")]
    public DateTime FechaInicio { get; set; }
    /// <summary>
    /// FechaFin is nullable, so a run can be saved before it has an end time.
    /// </summary>
    [Column("pro_FechaFin", TypeName = "datetime")]
    public DateTime? FechaFin { get; set; }
    [Column("pro_Porcentaje")]
    public int? Porcentaje { get; set; }
    [Column("pro_Descripcion")]
    [StringLength(255)]
    [Unicode(false)]
    public string Descripcion { get; set; }
    [Column("pro_UsuarioEjecucion")]
    public int? UsuarioEjecucion { get; set; }
    [Column("pro_UsuarioTerminacion")]
    public int? UsuarioTerminacion { get; set; }
    [Column("pro_Relacion1")]
    public int? Relacion1 { get; set; }
    /// <summary>
    /// These navigations lack null!, but their keys are non-nullable ints, so each Proceso still
    /// requires a state and a type.
    /// </summary>
    [ForeignKey("ProcesoEstadoId")]
    [InverseProperty("Proceso")]
    public virtual ProcesoEstado ProcesoEstado { get; set; }
    [ForeignKey("ProcesoTipoId")]
    [InverseProperty("Proceso")]
    public virtual ProcesoTipo ProcesoTipo { get; set; }
}
