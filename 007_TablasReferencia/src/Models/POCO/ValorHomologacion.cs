/*
 * Maps one homologación value by attributes alone: the key is vho_Id and the foreign key is hom_Id
 * to Homologacion. The original and replacement strings are required, non-Unicode and at most 250
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Valor de una homologación: ValorOriginal se cambia por ValorHomologacion1.
/// </summary>
public class ValorHomologacion
{
    [Key]
    [Column("vho_Id")]
    public int ValorHomologacionId { get; set; }
    [Column("hom_Id")]
    public int HomologacionId { get; set; }
    [Required]
    [Column("vho_ValorHomologacion")]
    [StringLength(250)]
    [Unicode(false)]
    public string ValorHomologacion1 { get; set; }
    [Required]
    [Column("vho_ValorOriginal")]
    [StringLength(250)]
    [Unicode(false)]
    public string ValorOriginal { get; set; }
    /// <summary>
    /// InverseProperty pairs this navigation with Homologacion's ValorHomologacion property, so EF
    /// builds a single relationship from both sides instead of two.
    /// </summary>
    [ForeignKey("HomologacionId")]
    [InverseProperty("ValorHomologacion")]
    public virtual Homologacion Homologacion { get; set; } = null!;
}
