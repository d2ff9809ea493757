/*
 * Maps referencia.tco_TipoColumna, the data types a configured column can take. Every
 * ConfiguracionColumna must reference one, since its tco_Id is non-nullable.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Tipificación de datos.
/// </summary>
[Table("tco_TipoColumna", Schema = "referencia")]
public class TipoColumna
{
    [Key]
    [Column("tco_Id")]
    public int TipoColumnaId { get; set; }
    [Required]
    [Column("tco_Nombre")]
    [StringLength(50)]
    [Unicode(false)]
    public string Nombre { get; set; }
    /// <summary>
    /// TipoSql stores an SQL type name as optional text of up to 50 characters, and this class does
    /// not check it.
    /// </summary>
    [Column("tco_TipoSql")]
    [StringLength(50)]
    [Unicode(false)]
    public string TipoSql { get; set; }
    [InverseProperty("TipoColumna")]
    public virtual ICollection<ConfiguracionColumna> ConfiguracionColumna { get; set; } = new List<ConfiguracionColumna>();
}
