/*
 * Entity for one row of referencia.arc_Archivo. It holds a file's name, log name, optional period
 * bounds and load date. Each file belongs to one ConfiguracionBD and keeps the LogCargue lines
 * recorded for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Metadatos de archivos PILA procesados en el sistema
/// </summary>
[Table("arc_Archivo", Schema = "referencia")]
public class Archivo
{
    [Key]
    [Column("arc_Id")]
    public int ArchivoId { get; set; }
    /// <summary>
    /// This foreign key is non-nullable, so every file must reference an existing ConfiguracionBD.
    /// Its navigation below is initialised with null! because EF Core fills it on load, not at
    /// construction.
    /// </summary>
    [Column("cbd_Id")]
    public int ConfiguracionBDId { get; set; }
    [Required]
    [Column("arc_Nombre")]
    [StringLength(250)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [Column("arc_NombreLog")]
    [StringLength(250)]
    [Unicode(false)]
    public string NombreLog { get; set; }
    [Column("arc_PeriodoInicio", TypeName = "datetime")]
    public DateTime? PeriodoInicio { get; set; }
    [Column("arc_PeriodoFin", TypeName = "datetime")]
    public DateTime? PeriodoFin { get; set; }
    [Column("arc_FechaCargue", TypeName = "datetime")]
    public DateTime? FechaCargue { get; set; }
    [ForeignKey("ConfiguracionBDId")]
    [InverseProperty("Archivo")]
    public virtual ConfiguracionBD ConfiguracionBD { get; set; } = null!;
    /// <summary>
    /// The collection starts as an empty list, so log lines can be added before any load without a
    /// null check.
    /// </summary>
    [InverseProperty("Archivo")]
    public virtual ICollection<LogCargue> LogCargue { get; set; } = new List<LogCargue>();
}
