/*
 * Maps referencia.cat_Catalogo, where each row names a lookup table (Tabla) and the key and
 * description columns to read from it. Column configurations and standard dimensions refer back to
 * it by cat_Id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Catálogos de datos del sistema PILA.
/// </summary>
[Table("cat_Catalogo", Schema = "referencia")]
public class Catalogo
{
    [Key]
    [Column("cat_id")]
    public int CatalogoId { get; set; }
    [Column("cat_nombre")]
    [StringLength(500)]
    [Unicode(false)]
    public string Nombre { get; set; }
    /// <summary>
    /// Tabla, CampoLlave and CampoDescripcion hold database identifiers as plain varchar(50) text.
    /// They are stored as given, and nothing in this class checks that the named table or columns
    /// exist.
    /// </summary>
    [Column("cat_tabla")]
    [StringLength(50)]
    [Unicode(false)]
    public string Tabla { get; set; }
    [Column("cat_campoLlave")]
    [StringLength(50)]
    [Unicode(false)]
    public string CampoLlave { get; set; }
    [Column("cat_campoDescripcion")]
    [StringLength(50)]
    [Unicode(false)]
    public string CampoDescripcion { get; set; }
    [Column("mod_id")]
    public int? ModuloId { get; set; }
    [Column("cat_configuracion")]
    public bool? Configuracion { get; set; }
    /// <summary>
    /// IdPadre and CampoLlavePadre are ordinary columns with no navigation declared for them, so EF
    /// Core does not join a catalog to its parent through this class.
    /// </summary>
    [Column("cat_idPadre")]
    public int? IdPadre { get; set; }
    [Column("cat_campoLlavePadre")]
    [StringLength(50)]
    [Unicode(false)]
    public string CampoLlavePadre { get; set; }
    [InverseProperty("Catalogo")]
    public virtual ICollection<ConfiguracionColumna> ConfiguracionColumna { get; set; } = new List<ConfiguracionColumna>();
    [InverseProperty("Catalogo")]
    public virtual ICollection<DimensionEstandar> DimensionEstandar { get; set; } = new List<DimensionEstandar>();
}
