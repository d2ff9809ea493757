/*
 * Maps referencia.cco_ConfiguracionColumna, with one row per column of a ConfiguracionBD, placed
 * by Posicion. It fixes the column's data type through TipoColumna and can link a Homologacion,
 * DimensionEstandar, Catalogo and TipoOperacion, plus cleaning steps through ColumnaLimpieza. Only
 * ConfiguracionBD and TipoColumna are required parents; the other links use nullable keys and may
 * be absent.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Configuración de una columna.
/// </summary>
[Table("cco_ConfiguracionColumna", Schema = "referencia")]
public class ConfiguracionColumna
{
    [Key]
    [Column("cco_Id")]
    public int ConfiguracionColumnaId { get; set; }
    [Column("cbd_Id")]
    public int ConfiguracionBDId { get; set; }
    [Column("tco_Id")]
    public int TipoColumnaId { get; set; }
    [Column("hom_Id")]
    public int? HomologacionId { get; set; }
    [Column("des_Id")]
    public int? DimensionEstandarId { get; set; }
    /// <summary>
    /// This foreign key property is named TipoOperacion, the same as the entity class, so its
    /// navigation is called TipoOperacionNavigation. The InverseProperty on TipoOperacion must use
    /// that navigation's name.
    /// </summary>
    [Column("top_Id")]
    public int? TipoOperacion { get; set; }
    /// <summary>
    /// Posicion is a plain int with no uniqueness rule declared here, so two columns of one
    /// configuration can share a position.
    /// </summary>
    [Column("cco_Posicion")]
    public int Posicion { get; set; }
    [Required]
    [Column("cco_Nombre")]
    [StringLength(100)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [Column("cco_Descripcion")]
    [StringLength(250)]
    [Unicode(false)]
    public string Descripcion { get; set; }
    [Column("cco_Periodo")]
    public bool? Periodo { get; set; }
    [Column("cco_TipoEstructura")]
    public bool? TipoEstructura { get; set; }
    [Column("cco_NombreCampoBD")]
    [StringLength(100)]
    [Unicode(false)]
    public string NombreCampoBD { get; set; }
    [Column("cco_Redondeo")]
    public int? Redondeo { get; set; }
    [Column("cco_PermitirResumen")]
    public bool? PermitirResumen { get; set; }
    [Column("cat_Id")]
    public int? CatalogoId { get; set; }
    /// <summary>
    /// CatalogoHistorico is a non-nullable bool, so a new instance holds false and the column
    /// cannot be null, unlike the nullable flags around it.
    /// </summary>
    [Column("cco_CatalogoHistorico")]
    public bool CatalogoHistorico { get; set; }
    [Column("cco_AplicaMapa")]
    public bool? AplicaMapa { get; set; }
    [Column("cco_Filtro")]
    public bool? Filtro { get; set; }
    /// <summary>
    /// Catalogo, DimensionEstandar, Homologacion and TipoOperacionNavigation have no null!
    /// initialiser because their keys are nullable and they stay null when no link exists.
    /// </summary>
    [ForeignKey("CatalogoId")]
    [InverseProperty("ConfiguracionColumna")]
    public virtual Catalogo Catalogo { get; set; }
    [ForeignKey("ConfiguracionBDId")]
    [InverseProperty("ConfiguracionColumna")]
    public virtual ConfiguracionBD ConfiguracionBD { get; set; } = null!;
    [ForeignKey("DimensionEstandarId")]
    [InverseProperty("ConfiguracionColumna")]
    public virtual DimensionEstandar DimensionEstandar { get; set; }
    [ForeignKey("HomologacionId")]
    [InverseProperty("ConfiguracionColumna")]
    public virtual Homologacion Homologacion { get; set; }
    [ForeignKey("TipoColumnaId")]
    [InverseProperty("ConfiguracionColumna")]
    public virtual TipoColumna TipoColumna { get; set; } = null!;
    [ForeignKey("TipoOperacion")]
    [InverseProperty("ConfiguracionColumna")]
    public virtual TipoOperacion TipoOperacionNavigation { get; set; }
    [InverseProperty("ConfiguracionColumna")]
    public virtual ICollection<ColumnaLimpieza> ColumnaLimpieza { get; set; } = new List<ColumnaLimpieza>();
}
