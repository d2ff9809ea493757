/*
 * Maps producto.pva_ParametroValor to an EF Core entity: one named entry with a value string,
 * owned by exactly one ParametroLista through the required pli_Id key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

[Table("pva_ParametroValor", Schema = "producto")]
public class ParametroValor
{
    [Key]
    [Column("pva_Id")]
    public int ParametroValorId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("pva_Nombre")]
    public string Nombre { get; set; } = null!;

    /// <summary>
    /// Valor is capped at 200 characters like Nombre, while Descripcion allows 4000.
    /// </summary>
    [Required]
    [StringLength(200)]
    [Column("pva_Valor")]
    public string Valor { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("pva_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [Column("pli_Id")]
    public int ParametroListaId { get; set; }

    [ForeignKey("ParametroListaId")]
    [InverseProperty("ParametroValor")]
    public virtual ParametroLista ParametroLista { get; set; } = null!;
}
