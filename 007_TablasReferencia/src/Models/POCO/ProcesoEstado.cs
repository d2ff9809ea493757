/*
 * Maps pet_ProcesoEstado, a lookup of named process states with a required name of up to 50
 * characters. Each Proceso refers to one state through pet_Id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

[Table("pet_ProcesoEstado")]
public class ProcesoEstado
{
    [Key]
    [Column("pet_Id")]
    public int ProcesoEstadoId { get; set; }
    [Required]
    [Column("pet_Nombre")]
    [StringLength(50)]
    [Unicode(false)]
    public string Nombre { get; set; }
    [InverseProperty("ProcesoEstado")]
    public virtual ICollection<Proceso> Proceso { get; set; } = new List<Proceso>();
}
