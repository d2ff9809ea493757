/*
 * Maps workflow.rol_Rol to an EF Core entity: a uniquely named role that each Paso must reference
 * through its required RolId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Infraestructura.Models.POCO;

/// <summary>
/// Names are unique across all roles, so a second role with an existing name is rejected by the
/// index when saved.
/// </summary>
[Table("rol_Rol", Schema = "workflow")]
[Index("Nombre", Name = "ix_rol_Nombre", IsUnique = true)]
public class Rol
{
    [Key]
    [Column("rol_Id")]
    public int RolId { get; set; }

    [Required]
    [StringLength(200)]
    [Column("rol_Nombre")]
    public string Nombre { get; set; } = null!;

    [Required]
    [StringLength(4000)]
    [Column("rol_Descripcion")]
    public string Descripcion { get; set; } = null!;

    /// <summary>
    /// Holds the steps whose RolId points at this role.
    /// </summary>
    [InverseProperty("Rol")]
    public virtual ICollection<Paso> Paso { get; set; } = new List<Paso>();
}
