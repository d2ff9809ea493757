/*
 * Maps producto.uti_UnidadTipo, a lookup with a name and a description that DefinicionRegla rows
 * reference through their UnidadTipo navigation.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("uti_UnidadTipo", Schema = "producto")]
public class UnidadTipo
{
    [Key]
    [Column("uti_Id")]
    public int UnidadTipoId { get; set; }
    [Required]
    [Column("uti_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("uti_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }

    /// <summary>
    /// Starts as an empty list, so rules can be added to a new instance before it is saved.
    /// </summary>
    [InverseProperty("UnidadTipo")]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();
}
