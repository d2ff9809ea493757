/*
 * Maps referencia.des_DimensionEstandar, a named standard dimension that may point to a Catalogo
 * and that column configurations can reference through des_Id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Dimensiones estándar.
/// </summary>
[Table("des_DimensionEstandar", Schema = "referencia")]
public class DimensionEstandar
{
    [Key]
    [Column("des_Id")]
    public int DimensionEstandarId { get; set; }
    [Required]
    [Column("des_Nombre")]
    [StringLength(100)]
    [Unicode(false)]
    public string Nombre { get; set; }
    /// <summary>
    /// The key is nullable, so a dimension without a catalog is allowed, and Catalogo then stays
    /// null after loading.
    /// </summary>
    [Column("cat_Id")]
    public int? CatalogoId { get; set; }
    [ForeignKey("CatalogoId")]
    [InverseProperty("DimensionEstandar")]
    public virtual Catalogo Catalogo { get; set; }
    [InverseProperty("DimensionEstandar")]
    public virtual ICollection<ConfiguracionColumna> ConfiguracionColumna { get; set; } = new List<ConfiguracionColumna>();
}
