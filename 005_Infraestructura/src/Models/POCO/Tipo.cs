/*
 * Maps producto.tip_Tipo, a lookup row with a name and a description that DefinicionParametro and
 * ProductoAtributo rows reference through their Tipo navigation.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("tip_Tipo", Schema = "producto")]
public class Tipo
{
    [Key]
    [Column("tip_Id")]
    public int TipoId { get; set; }
    /// <summary>
    /// Required together with StringLength gives a non-null column of at most 200 characters;
    /// Descripcion is capped at 4000.
    /// </summary>
    [Required]
    [Column("tip_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("tip_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }

    /// <summary>
    /// Collections start as empty lists, so a new instance can take children without a null check.
    /// </summary>
    [InverseProperty("Tipo")]
    public virtual ICollection<DefinicionParametro> DefinicionParametro { get; set; } = new List<DefinicionParametro>();
    [InverseProperty("Tipo")]
    public virtual ICollection<ProductoAtributo> ProductoAtributo { get; set; } = new List<ProductoAtributo>();
}
