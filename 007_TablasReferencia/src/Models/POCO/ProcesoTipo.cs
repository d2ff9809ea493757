/*
 * Maps pti_ProcesoTipo, a lookup of named process types with a required name of up to 100
 * characters. Each Proceso refers to one type through pti_Id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

[Table("pti_ProcesoTipo")]
public class ProcesoTipo
{
    [Key]
    [Column("pti_Id")]
    public int ProcesoTipoId { get; set; }
    [Required]
    [Column("pti_Nombre")]
    [StringLength(100)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [InverseProperty("ProcesoTipo")]
    public virtual ICollection<Proceso> Proceso { get; set; } = new List<Proceso>();
}
