/*
 * Maps producto.pla_Plan to an EF Core entity: a named plan that belongs to one Producto and links
 * to Amparo rows through PlanAmparo entities. Definicion rows also reference it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Infraestructura.Models.POCO;

/// <summary>
/// Plan names are unique per product. For example, products 1 and 2 may each have a plan with the
/// same name, but one product cannot have two such plans.
/// </summary>
[Table("pla_Plan", Schema = "producto")]
[Index("ProductoId", "Nombre", Name = "ix_pla_Nombre", IsUnique = true)]
public class Plan
{
    [Key]
    [Column("pla_Id")]
    public int PlanId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("pla_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("pla_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [Column("pro_Id")]
    public int ProductoId { get; set; }

    [ForeignKey("ProductoId")]
    [InverseProperty("Plan")]
    public virtual Producto Producto { get; set; } = null!;

    [InverseProperty("Plan")]
    public virtual ICollection<Definicion> Definicion { get; set; } = new List<Definicion>();

    [InverseProperty("Plan")]
    public virtual ICollection<PlanAmparo> PlanAmparo { get; set; } = new List<PlanAmparo>();
}
