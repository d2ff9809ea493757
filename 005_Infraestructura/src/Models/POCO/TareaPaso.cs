/*
 * Maps one row of producto.tpa_TareaPaso, linking a Paso to a DefinicionTarea by their ids; each
 * navigation names its inverse collection so EF Core pairs each foreign key with the right
 * relationship.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("tpa_TareaPaso", Schema = "producto")]
public class TareaPaso
{
    [Key]
    [Column("tpa_Id")]
    public int TareaPasoId { get; set; }
    /// <summary>
    /// Both keys are non-nullable ints, so each row requires both a Paso and a DefinicionTarea.
    /// </summary>
    [Column("pas_Id")]
    public int PasoId { get; set; }
    [Column("dta_Id")]
    public int DefinicionTareaId { get; set; }

    [ForeignKey("DefinicionTareaId")]
    [InverseProperty("TareaPaso")]
    public virtual DefinicionTarea DefinicionTarea { get; set; }
    [ForeignKey("PasoId")]
    [InverseProperty("TareaPaso")]
    public virtual Paso Paso { get; set; }
}
