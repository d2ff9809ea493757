/*
 * Maps producto.dag_DefinicionAgrupacion, a named grouping that forms a tree through the
 * self-referencing dag_AgrupacionPadreId key. Parameters point to a grouping in two roles, as
 * their own group and as a destination group, so EF Core needs two separate inverse collections to
 * keep those foreign keys apart. Rules reference groupings as well.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("dag_DefinicionAgrupacion", Schema = "producto")]
public class DefinicionAgrupacion
{
    [Key]
    [Column("dag_Id")]
    public int DefinicionAgrupacionId { get; set; }
    [Required]
    [Column("dag_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("dag_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [Required]
    [Column("dag_Identificador")]
    [StringLength(50)]
    public string Identificador { get; set; }
    /// <summary>
    /// A null value marks a root grouping. The children of a grouping are gathered in
    /// InverseAgrupacionPadre.
    /// </summary>
    [Column("dag_AgrupacionPadreId")]
    public int? AgrupacionPadreId { get; set; }

    [ForeignKey(nameof(AgrupacionPadreId))]
    [InverseProperty(nameof(DefinicionAgrupacion.InverseAgrupacionPadre))]
    public virtual DefinicionAgrupacion AgrupacionPadre { get; set; }
    [InverseProperty(nameof(DefinicionParametro.DefinicionAgrupacion))]
    public virtual ICollection<DefinicionParametro> DefinicionParametroDefinicionAgrupacion { get; set; } = new List<DefinicionParametro>();
    /// <summary>
    /// Pairs with DefinicionParametro.DefinicionAgrupacionIdDestinoNavigation on column
    /// dag_IdDestino. Without the explicit InverseProperty, EF Core could not tell this relation
    /// apart from the one above.
    /// </summary>
    [InverseProperty(nameof(DefinicionParametro.DefinicionAgrupacionIdDestinoNavigation))]
    public virtual ICollection<DefinicionParametro> DefinicionParametroDefinicionAgrupacionIdDestinoNavigation { get; set; } = new List<DefinicionParametro>();
    [InverseProperty(nameof(Models.POCO.DefinicionRegla.DefinicionAgrupacion))]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();
    [InverseProperty(nameof(DefinicionAgrupacion.AgrupacionPadre))]
    public virtual ICollection<DefinicionAgrupacion> InverseAgrupacionPadre { get; set; } = new List<DefinicionAgrupacion>();
}
