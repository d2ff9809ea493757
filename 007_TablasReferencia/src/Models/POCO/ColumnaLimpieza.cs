/*
 * Link entity for referencia.cli_ColumnaLimpieza that ties one ConfiguracionColumna to one
 * TipoLimpieza. Both keys are non-nullable, so every row needs both parents. The row's own key is
 * cli_Id, so the same pair may appear in more than one row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

[Table("cli_ColumnaLimpieza", Schema = "referencia")]
public class ColumnaLimpieza
{
    [Key]
    [Column("cli_Id")]
    public int ColumnaLimpiezaId { get; set; }
    [Column("cco_Id")]
    public int ConfiguracionColumnaId { get; set; }
    [Column("tli_Id")]
    public int TipoLimpiezaId { get; set; }
    [ForeignKey("ConfiguracionColumnaId")]
    [InverseProperty("ColumnaLimpieza")]
    public virtual ConfiguracionColumna ConfiguracionColumna { get; set; } = null!;
    [ForeignKey("TipoLimpiezaId")]
    [InverseProperty("ColumnaLimpieza")]
    public virtual TipoLimpieza TipoLimpieza { get; set; } = null!;
}
