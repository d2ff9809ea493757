/*
 * Maps producto.atp_AlcanceTipo as an EF Core lookup entity with a required name and description.
 * Both DefinicionParametro and DefinicionRegla rows refer to it, and EF Core loads those rows into
 * the two inverse collections here.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("atp_AlcanceTipo", Schema = "producto")]
public class AlcanceTipo
{
    [Key]
    [Column("atp_Id")]
    public int AlcanceTipoId { get; set; }
    [Required]
    [Column("atp_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("atp_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    /// <summary>
    /// Pairs with DefinicionParametro.AlcanceTipo, whose atp_Id key is a non-nullable int, so every
    /// parameter row appears in exactly one type's list.
    /// </summary>
    [InverseProperty(nameof(Models.POCO.DefinicionParametro.AlcanceTipo))]
    public virtual ICollection<DefinicionParametro> DefinicionParametro { get; set; } = new List<DefinicionParametro>();
    [InverseProperty(nameof(Models.POCO.DefinicionRegla.AlcanceTipo))]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();
}
