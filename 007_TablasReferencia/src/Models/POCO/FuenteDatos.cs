/*
 * Maps referencia.fda_FuenteDatos, a data source with a required name of up to 100 non-Unicode
 * characters. Each ConfiguracionBD belongs to exactly one source, and a source may have many.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Fuentes de PILA.
/// </summary>
[Table("fda_FuenteDatos", Schema = "referencia")]
public class FuenteDatos
{
    [Key]
    [Column("fda_Id")]
    public int FuenteDatosId { get; set; }
    [Required]
    [Column("fda_Nombre")]
    [StringLength(100)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [InverseProperty("FuenteDatos")]
    public virtual ICollection<ConfiguracionBD> ConfiguracionBD { get; set; } = new List<ConfiguracionBD>();
}
