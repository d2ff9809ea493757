/*
 * Maps producto.paq_Paquete to an EF Core entity: a named package that is linked to products
 * through PaqueteProducto rows and is referenced by Definicion rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Infraestructura.Models.POCO;

/// <summary>
/// The unique index covers Nombre alone, so package names must be unique across the whole table.
/// </summary>
[Table("paq_Paquete", Schema = "producto")]
[Index("Nombre", Name = "ix_paq_Nombre", IsUnique = true)]
public class Paquete
{
    [Key]
    [Column("paq_Id")]
    public int PaqueteId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("paq_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("paq_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [InverseProperty("Paquete")]
    public virtual ICollection<Definicion> Definicion { get; set; } = new List<Definicion>();

    /// <summary>
    /// The link to Producto goes through explicit PaqueteProducto entities rather than a direct
    /// collection of products.
    /// </summary>
    [InverseProperty("Paquete")]
    public virtual ICollection<PaqueteProducto> PaqueteProducto { get; set; } = new List<PaqueteProducto>();
}
