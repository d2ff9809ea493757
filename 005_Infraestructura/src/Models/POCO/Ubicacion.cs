/*
 * Maps workflow.ubi_Ubicacion, a named location that is tied to workflow steps through the
 * UbicacionPaso join rows listed in its collection.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace Infraestructura.Models.POCO;

[Table("ubi_Ubicacion", Schema = "workflow")]
public class Ubicacion
{
    [Key]
    [Column("ubi_Id")]
    public int UbicacionId { get; set; }
    /// <summary>
    /// Both text columns are required: names hold up to 200 characters and descriptions up to 4000.
    /// </summary>
    [Required]
    [Column("ubi_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("ubi_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }

    [InverseProperty("Ubicacion")]
    public virtual ICollection<UbicacionPaso> UbicacionPaso { get; set; } = new List<UbicacionPaso>();
}
