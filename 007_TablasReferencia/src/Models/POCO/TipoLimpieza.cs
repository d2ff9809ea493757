/*
 * Maps referencia.tli_TipoLimpieza, named cleaning types that ColumnaLimpieza rows attach to
 * columns. One type can serve many columns, and a column can have many types.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

[Table("tli_TipoLimpieza", Schema = "referencia")]
public class TipoLimpieza
{
    [Key]
    [Column("tli_Id")]
    public int TipoLimpiezaId { get; set; }
    [Required]
    [Column("tli_Nombre")]
    [StringLength(250)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [InverseProperty("TipoLimpieza")]
    public virtual ICollection<ColumnaLimpieza> ColumnaLimpieza { get; set; } = new List<ColumnaLimpieza>();
}
