/*
 * Maps referencia.cbd_ConfiguracionBD, with one configured data set per row, tied to a
 * FuenteDatos. Each row names its data table, key and summary table and carries permission and
 * processing flags. Loaded files (Archivo) and column definitions (ConfiguracionColumna) point
 * back to it by cbd_Id, making it the root of the file and column graph.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Configuración y tablas aprovisionadas para el manejo de datos PILA
/// </summary>
[Table("cbd_ConfiguracionBD", Schema = "referencia")]
public class ConfiguracionBD
{
    [Key]
    [Column("cbd_Id")]
    public int ConfiguracionBDId { get; set; }
    [Column("fda_Id")]
    public int FuenteDatosId { get; set; }
    [Required]
    [Column("cbd_Nombre")]
    [StringLength(100)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [Column("cbd_NombreTabla")]
    [StringLength(250)]
    [Unicode(false)]
    public string NombreTabla { get; set; }
    /// <summary>
    /// The Permiso flags are nullable bools, so null is a third state distinct from false, and any
    /// code reading them has to decide how to treat it.
    /// </summary>
    [Column("cbd_PermisoAdicion")]
    public bool? PermisoAdicion { get; set; }
    [Column("cbd_PermisoModificar")]
    public bool? PermisoModificar { get; set; }
    [Column("cbd_PermisoEliminar")]
    public bool? PermisoEliminar { get; set; }
    [Column("cbd_EliminacionDuplicado")]
    public bool? EliminacionDuplicado { get; set; }
    /// <summary>
    /// PendienteResumen and FechaResumen are separate columns, and nothing in this entity keeps the
    /// flag and the summary date consistent with each other.
    /// </summary>
    [Column("cbd_PendienteResumen")]
    public bool? PendienteResumen { get; set; }
    [Column("cbd_FechaResumen", TypeName = "datetime")]
    public DateTime? FechaResumen { get; set; }
    [Column("cbd_NombreTablaResumen")]
    [StringLength(250)]
    [Unicode(false)]
    public string NombreTablaResumen { get; set; }
    /// <summary>
    /// LlaveTabla is free varchar(250) text naming the table key, and it is not linked to any
    /// ConfiguracionColumna row.
    /// </summary>
    [Column("cbd_LlaveTabla")]
    [StringLength(250)]
    [Unicode(false)]
    public string LlaveTabla { get; set; }
    [ForeignKey("FuenteDatosId")]
    [InverseProperty("ConfiguracionBD")]
    public virtual FuenteDatos FuenteDatos { get; set; } = null!;
    [InverseProperty("ConfiguracionBD")]
    public virtual ICollection<Archivo> Archivo { get; set; } = new List<Archivo>();
    [InverseProperty("ConfiguracionBD")]
    public virtual ICollection<ConfiguracionColumna> ConfiguracionColumna { get; set; } = new List<ConfiguracionColumna>();
}
