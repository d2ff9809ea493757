/*
 * Maps rows of producto.dre_DefinicionRegla to an EF Core entity that holds a named rule text with
 * an order value. Each scalar *Id property holds a foreign key, and the matching virtual
 * navigation property loads the related row. The nullable ids mark the links that a rule may leave
 * empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Infraestructura.Models.POCO;

/// <summary>
/// The unique composite index lets two rules share a Nombre only under different DefinicionTareaId
/// values. A second rule with the same name under the same task is rejected by the index when
/// saved.
/// </summary>
[Table("dre_DefinicionRegla", Schema = "producto")]
[Index("DefinicionTareaId", "Nombre", Name = "ix_dre_Nombre", IsUnique = true)]
public class DefinicionRegla
{
    [Key]
    [Column("dre_Id")]
    public int DefinicionReglaId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("dre_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("dre_Descripcion")]
    public string Descripcion { get; set; } = null!;

    /// <summary>
    /// Unlike Nombre and Descripcion, the rule text has no StringLength, so the model sets no
    /// maximum length for it.
    /// </summary>
    [Required]
    [Column("dre_Regla")]
    public string Regla { get; set; } = null!;

    /// <summary>
    /// Plain int with no index or uniqueness rule, so this model does not stop two rules of one
    /// task from having the same Orden.
    /// </summary>
    [Column("dre_Orden")]
    public int Orden { get; set; }

    [Column("att_Id")]
    public int AtributoTipoId { get; set; }

    [Column("atp_Id")]
    public int AlcanceTipoId { get; set; }

    /// <summary>
    /// Nullable, so a rule may have no AcumulacionTipo. DefinicionAgrupacionId and PlanAmparoId are
    /// optional in the same way, while the other ids are required.
    /// </summary>
    [Column("aut_Id")]
    public int? AcumulacionTipoId { get; set; }

    [Column("dag_Id")]
    public int? DefinicionAgrupacionId { get; set; }

    [Column("dta_Id")]
    public int DefinicionTareaId { get; set; }

    [Column("uti_Id")]
    public int UnidadTipoId { get; set; }

    [Column("pam_Id")]
    public int? PlanAmparoId { get; set; }

    [Column("rti_Id")]
    public int ReglaTipoId { get; set; }

    /// <summary>
    /// Each ForeignKey names the scalar id that backs the navigation. InverseProperty pairs the
    /// navigation with the DefinicionRegla collection on the other type, so EF Core builds one
    /// relationship per pair instead of inferring it.
    /// </summary>
    [ForeignKey("AcumulacionTipoId")]
    [InverseProperty("DefinicionRegla")]
    public virtual AcumulacionTipo? AcumulacionTipo { get; set; }

    [ForeignKey("AlcanceTipoId")]
    [InverseProperty("DefinicionRegla")]
    public virtual AlcanceTipo AlcanceTipo { get; set; } = null!;

    [ForeignKey("AtributoTipoId")]
    [InverseProperty("DefinicionRegla")]
    public virtual AtributoTipo AtributoTipo { get; set; } = null!;

    [ForeignKey("DefinicionAgrupacionId")]
    [InverseProperty("DefinicionRegla")]
    public virtual DefinicionAgrupacion? DefinicionAgrupacion { get; set; }

    [ForeignKey("DefinicionTareaId")]
    [InverseProperty("DefinicionRegla")]
    public virtual DefinicionTarea DefinicionTarea { get; set; } = null!;

    [ForeignKey("PlanAmparoId")]
    [InverseProperty("DefinicionRegla")]
    public virtual PlanAmparo? PlanAmparo { get; set; }

    [ForeignKey("ReglaTipoId")]
    [InverseProperty("DefinicionRegla")]
    public virtual ReglaTipo ReglaTipo { get; set; } = null!;
    
    [ForeignKey("UnidadTipoId")]
    [InverseProperty("DefinicionRegla")]
    public virtual UnidadTipo UnidadTipo { get; set; } = null!;
}
