/*
 * Maps workflow.tra_Transicion, a directed edge between two Paso rows, where PasoInicialId is the
 * step it starts from and PasoFinalId the step it ends at; both foreign keys target Paso, so each
 * navigation names its own inverse collection on Paso to keep the two relationships apart.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("tra_Transicion", Schema = "workflow")]
[Index("PasoInicialId", "PasoFinalId", "Nombre", Name = "ix_tra_Nombre", IsUnique = true)]
public class Transicion
{
    [Key]
    [Column("tra_Id")]
    public int TransicionId { get; set; }
    [Required]
    [Column("tra_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("tra_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [Column("tra_Salida")]
    public bool Salida { get; set; }
    /// <summary>
    /// Nullable, so besides true or false a transition can have no condition result at all.
    /// </summary>
    [Column("tra_CondicionResultado")]
    public bool? CondicionResultado { get; set; }
    [Column("pas_IdInicial")]
    public int PasoInicialId { get; set; }
    [Column("pas_IdFinal")]
    public int PasoFinalId { get; set; }

    [ForeignKey("PasoFinalId")]
    [InverseProperty("TransicionPasoFinal")]
    public virtual Paso PasoFinal { get; set; }
    [ForeignKey("PasoInicialId")]
    [InverseProperty("TransicionPasoInicial")]
    public virtual Paso PasoInicial { get; set; }
}
