/*
 * Maps workflow.tpp_TipoPaso, a lookup with a name and a description that Paso rows reference
 * through their TipoPaso navigation; this side exposes them as the Paso collection.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("tpp_TipoPaso", Schema = "workflow")]
public class TipoPaso
{
    [Key]
    [Column("tpp_Id")]
    public int TipoPasoId { get; set; }
    [Required]
    [Column("tpp_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("tpp_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }

    /// <summary>
    /// Starts as an empty list, so a new TipoPaso never exposes a null collection.
    /// </summary>
    [InverseProperty("TipoPaso")]
    public virtual ICollection<Paso> Paso { get; set; } = new List<Paso>();
}
