/*
 * Maps producto.dta_DefinicionTarea to an EF Core entity: a named task that belongs to one
 * DefinicionProceso and owns collections of DefinicionParametro, DefinicionRegla and TareaPaso
 * rows. The collections start as empty lists, so code can add to them before anything is loaded or
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Infraestructura.Models.POCO;

/// <summary>
/// Task names are unique only within one DefinicionProcesoId.
/// </summary>
[Table("dta_DefinicionTarea", Schema = "producto")]
[Index("DefinicionProcesoId", "Nombre", Name = "ix_dta_Nombre", IsUnique = true)]
public class DefinicionTarea
{
    [Key]
    [Column("dta_Id")]
    public int DefinicionTareaId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("dta_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("dta_Descripcion")]
    public string Descripcion { get; set; } = null!;

    [Column("dpr_Id")]
    public int DefinicionProcesoId { get; set; }

    [ForeignKey("DefinicionProcesoId")]
    [InverseProperty("DefinicionTarea")]
    public virtual DefinicionProceso DefinicionProceso { get; set; } = null!;

    [InverseProperty("DefinicionTarea")]
    public virtual ICollection<DefinicionParametro> DefinicionParametro { get; set; } = new List<DefinicionParametro>();

    /// <summary>
    /// Filled from the DefinicionRegla rows whose DefinicionTareaId equals this task's key, through
    /// the pairing declared on DefinicionRegla.
    /// </summary>
    [InverseProperty("DefinicionTarea")]
    public virtual ICollection<DefinicionRegla> DefinicionRegla { get; set; } = new List<DefinicionRegla>();

    [InverseProperty("DefinicionTarea")]
    public virtual ICollection<TareaPaso> TareaPaso { get; set; } = new List<TareaPaso>();
}
