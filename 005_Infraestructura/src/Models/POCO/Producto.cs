/*
 * Maps producto.pro_Producto to an EF Core entity: a uniquely named product with
 * DiaInicioVigencia, HoraInicioVigencia, three periodicity values and two flags, tied to one
 * required PolizaTipo. Its collections expose the Plan, ProductoAtributo, ClaseInteres, Definicion
 * and PaqueteProducto rows that reference it through pro_Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Infraestructura.Models.POCO;

/// <summary>
/// Product names are unique across the whole table.
/// </summary>
[Table("pro_Producto", Schema = "producto")]
[Index("Nombre", Name = "ix_pro_Nombre", IsUnique = true)]
public class Producto
{
    [Key]
    [Column("pro_Id")]
    public int ProductoId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("pro_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("pro_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [Column("pro_DiaInicioVigencia")]
    public int? DiaInicioVigencia { get; set; }

    /// <summary>
    /// TimeOnly holds a time of day with no date part. Null leaves it unset.
    /// </summary>
    [Column("pro_HoraInicioVigencia")]
    public TimeOnly? HoraInicioVigencia { get; set; }

    /// <summary>
    /// Non-nullable bool, so the column always has a value, and it is false on new instances unless
    /// set.
    /// </summary>
    [Column("pro_ModalidadVigenciaFija")]
    public bool ModalidadVigenciaFija { get; set; }

    /// <summary>
    /// The three periodicity columns are nullable ints with no range checks in this model, so any
    /// int value or null can be stored.
    /// </summary>
    [Column("pro_Periodicidad")]
    public int? Periodicidad { get; set; }

    [Column("pro_PeriodicidadPago")]
    public int? PeriodicidadPago { get; set; }

    [Column("pro_PeriodicidadDevengamiento")]
    public int? PeriodicidadDevengamiento { get; set; }

    [Column("pro_RequiereSarlaft")]
    public bool RequiereSarlaft { get; set; }

    /// <summary>
    /// Optional string of up to 400 characters. The model places no rule on its content.
    /// </summary>
    [Column("pro_FormatosPoliza")]
    [StringLength(400)]
    public string? FormatosPoliza { get; set; }

    [Column("pti_Id")]
    public int PolizaTipoId { get; set; }

    [ForeignKey("PolizaTipoId")]
    [InverseProperty("Producto")]
    public virtual PolizaTipo PolizaTipo { get; set; } = null!;

    [InverseProperty("Producto")]
    public virtual ICollection<ClaseInteres> ClaseInteres { get; set; } = new List<ClaseInteres>();

    [InverseProperty("Producto")]
    public virtual ICollection<Definicion> Definicion { get; set; } = new List<Definicion>();

    [InverseProperty("Producto")]
    public virtual ICollection<PaqueteProducto> PaqueteProducto { get; set; } = new List<PaqueteProducto>();

    [InverseProperty("Producto")]
    public virtual ICollection<Plan> Plan { get; set; } = new List<Plan>();

    [InverseProperty("Producto")]
    public virtual ICollection<ProductoAtributo> ProductoAtributo { get; set; } = new List<ProductoAtributo>();
}
