/*
 * Maps referencia.hom_Homologacion, a named mapping that column configurations can attach to,
 * together with the ValorHomologacion rows that hold its values.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Mapear los nombres importados a dimensiones importantes del sistema.
/// </summary>
[Table("hom_Homologacion", Schema = "referencia")]
public class Homologacion
{
    [Key]
    [Column("hom_Id")]
    public int HomologacionId { get; set; }
    [Required]
    [Column("hom_Nombre")]
    [StringLength(100)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [Column("hom_Descripcion")]
    [StringLength(250)]
    [Unicode(false)]
    public string Descripcion { get; set; }
    [InverseProperty("Homologacion")]
    public virtual ICollection<ConfiguracionColumna> ConfiguracionColumna { get; set; } = new List<ConfiguracionColumna>();
    /// <summary>
    /// This InverseProperty names Homologacion, so ValorHomologacion must expose a navigation with
    /// that exact name for EF Core to pair the two sides.
    /// </summary>
    [InverseProperty("Homologacion")]
    public virtual ICollection<ValorHomologacion> ValorHomologacion { get; set; } = new List<ValorHomologacion>();
}
