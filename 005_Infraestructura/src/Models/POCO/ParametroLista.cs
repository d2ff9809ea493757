/*
 * Maps producto.pli_ParametroLista to an EF Core entity: a named list whose entries are
 * ParametroValor rows and which DefinicionParametro rows can reference.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

/// <summary>
/// Nombre has no unique index, so two lists may share a name and are told apart only by
/// ParametroListaId.
/// </summary>
[Table("pli_ParametroLista", Schema = "producto")]
public class ParametroLista
{
    [Key]
    [Column("pli_Id")]
    public int ParametroListaId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("pli_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("pli_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [InverseProperty("ParametroLista")]
    public virtual ICollection<DefinicionParametro> DefinicionParametro { get; set; } = new List<DefinicionParametro>();

    [InverseProperty("ParametroLista")]
    public virtual ICollection<ParametroValor> ParametroValor { get; set; } = new List<ParametroValor>();
}
