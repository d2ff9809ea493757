/*
 * Maps producto.ppr_PaqueteProducto, a join row under its own key ppr_Id that links one Paquete to
 * one Producto through two required foreign keys.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Infraestructura.Models.POCO;

/// <summary>
/// No unique index covers PaqueteId plus ProductoId, so this model does not stop the same pair from
/// being linked twice.
/// </summary>
[Table("ppr_PaqueteProducto", Schema = "producto")]
public class PaqueteProducto
{
    [Key]
    [Column("ppr_Id")]
    public int PaqueteProductoId { get; set; }

    [Column("paq_Id")]
    public int PaqueteId { get; set; }

    [Column("pro_Id")]
    public int ProductoId { get; set; }

    [ForeignKey("PaqueteId")]
    [InverseProperty("PaqueteProducto")]
    public virtual Paquete Paquete { get; set; } = null!;

    [ForeignKey("ProductoId")]
    [InverseProperty("PaqueteProducto")]
    public virtual Producto Producto { get; set; } = null!;
}
