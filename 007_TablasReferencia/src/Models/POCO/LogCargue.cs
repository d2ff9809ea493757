/*
 * Maps referencia.lca_LogCargue, one logged line of a file load. It holds the required line text,
 * an optional message and the owning Archivo, which must exist because arc_Id is non-nullable.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

[Table("lca_LogCargue", Schema = "referencia")]
public class LogCargue
{
    [Key]
    [Column("lca_Id")]
    public int LogCargueId { get; set; }
    [Required]
    [Column("lca_Linea")]
    [Unicode(false)]
    public string Linea { get; set; }
    [Column("lca_Mensaje")]
    [Unicode(false)]
    public string Mensaje { get; set; }
    [Column("arc_Id")]
    public int ArchivoId { get; set; }
    [ForeignKey("ArchivoId")]
    [InverseProperty("LogCargue")]
    public virtual Archivo Archivo { get; set; } = null!;
}
