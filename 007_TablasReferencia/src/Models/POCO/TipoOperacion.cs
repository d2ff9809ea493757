/*
 * Maps referencia.top_TipoOperacion, named operation types. Its collection pairs with
 * ConfiguracionColumna.TipoOperacionNavigation, whose key is the nullable property TipoOperacion,
 * so a column may have no operation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Tipos de operación estadísticas.
/// </summary>
[Table("top_TipoOperacion", Schema = "referencia")]
public class TipoOperacion
{
    [Key]
    [Column("top_Id")]
    public int TipoOperacionId { get; set; }
    [Required]
    [Column("top_Nombre")]
    [StringLength(50)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [InverseProperty("TipoOperacionNavigation")]
    public virtual ICollection<ConfiguracionColumna> ConfiguracionColumna { get; set; } = new List<ConfiguracionColumna>();
}
