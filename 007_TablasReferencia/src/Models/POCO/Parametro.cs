/*
 * Maps par_Parametro in the model's default schema rather than referencia. Each row is a dated
 * parameter value identified by group, name and a three-character code, running from FechaInicio
 * to FechaFin.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// The unique index spans name, group, code and start date, so one parameter can hold several
/// values only if each starts on a different date.
/// </summary>
[Table("par_Parametro")]
[Index("Parametro1", "GrupoParametro", "Codigo", "FechaInicio", Name = "IX_par_Parametro", IsUnique = true)]
public class Parametro
{
    [Key]
    [Column("par_Id")]
    public int ParametroId { get; set; }
    [Required]
    [Column("par_GrupoParametro")]
    [StringLength(100)]
    public string GrupoParametro { get; set; }
    /// <summary>
    /// The property is called Parametro1 because C# forbids a member with the same name as its
    /// class; it still maps to par_Parametro.
    /// </summary>
    [Required]
    [Column("par_Parametro")]
    [StringLength(100)]
    public string Parametro1 { get; set; }
    [Column("par_Valor")]
    public string Valor { get; set; }
    [Column("par_FechaInicio", TypeName = "datetime")]
    public DateTime FechaInicio { get; set; }
    [Column("par_FechaFin", TypeName = "datetime")]
    public DateTime FechaFin { get; set; }
    [Required]
    [Column("pla_Codigo")]
    [StringLength(3)]
    public string Codigo { get; set; }
    [Column("par_Descripcion")]
    [StringLength(500)]
    public string Descripcion { get; set; }
}
