/*
 * Maps producto.pra_ProductoAtributo to an EF Core entity: a named attribute of one Producto that
 * has a required Tipo reference.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Infraestructura.Models.POCO;

/// <summary>
/// Attribute names are unique per product, so adding an attribute with an existing name to the same
/// product is rejected by the index when saved.
/// </summary>
[Table("pra_ProductoAtributo", Schema = "producto")]
[Index("ProductoId", "Nombre", Name = "ix_pra_Nombre", IsUnique = true)]
public class ProductoAtributo
{
    [Key]
    [Column("pra_Id")]
    public int ProductoAtributoId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("pra_Nombre")]
    public string Nombre { get; set; } = null!;

    /// <summary>
    /// Column tip_Id backs the required Tipo navigation.
    /// </summary>
    [Column("tip_Id")]
    public int TipoId { get; set; }

    [Column("pro_Id")]
    public int ProductoId { get; set; }

    [ForeignKey("ProductoId")]
    [InverseProperty("ProductoAtributo")]
    public virtual Producto Producto { get; set; } = null!;

    [ForeignKey("TipoId")]
    [InverseProperty("ProductoAtributo")]
    public virtual Tipo Tipo { get; set; } = null!;
}
