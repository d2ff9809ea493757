/*
 * Maps producto.dpa_DefinicionParametro, the definition of one parameter of a task. It holds the
 * parameter's identifier, data type, the Entrada, Salida, Captura and Presentacion flags, format
 * and validation text, and an ordering position. Each parameter belongs to a required
 * DefinicionTarea and carries required scope and consolidation types, plus optional links to two
 * groupings, a value list, a capture control and a plan coverage. OrigenId lets a parameter name
 * another parameter as its origin, and InverseOrigen holds the parameters that name this one.
 */
namespace Infraestructura.Models.POCO;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("dpa_DefinicionParametro", Schema = "producto")]
public class DefinicionParametro
{
    [Key]
    [Column("dpa_Id")]
    public int DefinicionParametroId { get; set; }
    [Required]
    [Column("dpa_Nombre")]
    [StringLength(200)]
    public string Nombre { get; set; }
    [Required]
    [Column("dpa_Descripcion")]
    [StringLength(4000)]
    public string Descripcion { get; set; }
    [Required]
    [Column("dpa_Identificador")]
    [StringLength(50)]
    public string Identificador { get; set; }
    /// <summary>
    /// Non-nullable int keys such as TipoId, DefinicionTareaId, AlcanceTipoId and
    /// ConsolidacionTipoId make those relations required under EF Core conventions, so a new row
    /// needs valid values for all of them before SaveChanges.
    /// </summary>
    [Column("tip_Id")]
    public int TipoId { get; set; }
    [Column("dpa_OrigenId")]
    public int? OrigenId { get; set; }
    [Column("dpa_Entrada")]
    public bool Entrada { get; set; }
    [Column("dpa_Salida")]
    public bool Salida { get; set; }
    /// <summary>
    /// Unlike the other flags, this one is nullable, so a stored row may leave it unset.
    /// Parametro.Captura is a plain bool, so any copy between the two must pick a value for null.
    /// </summary>
    [Column("dpa_Captura")]
    public bool? Captura { get; set; }
    [Column("dpa_Presentacion")]
    public bool Presentacion { get; set; }
    [Column("dpa_Formato")]
    [StringLength(1000)]
    public string Formato { get; set; }
    [Column("dpa_RegexValidacion")]
    [StringLength(1000)]
    public string RegexValidacion { get; set; }
    [Column("dpa_Posicion")]
    public int Posicion { get; set; }
    [Column("dta_Id")]
    public int DefinicionTareaId { get; set; }
    [Column("atp_Id")]
    public int AlcanceTipoId { get; set; }
    [Column("cti_Id")]
    public int ConsolidacionTipoId { get; set; }
    [Column("dag_Id")]
    public int? DefinicionAgrupacionId { get; set; }
    /// <summary>
    /// A second, optional link to DefinicionAgrupacion, stored in dag_IdDestino. It is kept apart
    /// from DefinicionAgrupacionId by the matching InverseProperty names on both classes.
    /// </summary>
    [Column("dag_IdDestino")]
    public int? DefinicionAgrupacionIdDestino { get; set; }
    [Column("pli_Id")]
    public int? ParametroListaId { get; set; }
    [Column("cca_Id")]
    public int? ControlCapturaId { get; set; }
    [Column("pam_Id")]
    public int? PlanAmparoId { get; set; }

    [ForeignKey(nameof(AlcanceTipoId))]
    [InverseProperty(nameof(Models.POCO.AlcanceTipo.DefinicionParametro))]
    public virtual AlcanceTipo AlcanceTipo { get; set; }

    [ForeignKey(nameof(ConsolidacionTipoId))]
    [InverseProperty(nameof(Models.POCO.ConsolidacionTipo.DefinicionParametro))]
    public virtual ConsolidacionTipo ConsolidacionTipo { get; set; }

    [ForeignKey(nameof(ControlCapturaId))]
    [InverseProperty(nameof(Models.POCO.ControlCaptura.DefinicionParametro))]
    public virtual ControlCaptura ControlCaptura { get; set; }

    [ForeignKey(nameof(DefinicionAgrupacionId))]
    [InverseProperty(nameof(Models.POCO.DefinicionAgrupacion.DefinicionParametroDefinicionAgrupacion))]
    public virtual DefinicionAgrupacion DefinicionAgrupacion { get; set; }

    [ForeignKey(nameof(DefinicionAgrupacionIdDestino))]
    [InverseProperty(nameof(Models.POCO.DefinicionAgrupacion.DefinicionParametroDefinicionAgrupacionIdDestinoNavigation))]
    public virtual DefinicionAgrupacion DefinicionAgrupacionIdDestinoNavigation { get; set; }

    [ForeignKey(nameof(DefinicionTareaId))]
    [InverseProperty(nameof(Models.POCO.DefinicionTarea.DefinicionParametro))]
    public virtual DefinicionTarea DefinicionTarea { get; set; }

    /// <summary>
    /// Self-reference: a parameter may name another parameter as its origin, and a null OrigenId
    /// means it has none. EF Core fills InverseOrigen on the referenced parameter from these rows.
    /// </summary>
    [ForeignKey(nameof(OrigenId))]
    [InverseProperty(nameof(Models.POCO.DefinicionParametro.InverseOrigen))]
    public virtual DefinicionParametro Origen { get; set; }

    [ForeignKey(nameof(ParametroListaId))]
    [InverseProperty(nameof(Models.POCO.ParametroLista.DefinicionParametro))]
    public virtual ParametroLista ParametroLista { get; set; }

    [ForeignKey(nameof(PlanAmparoId))]
    [InverseProperty(nameof(Models.POCO.PlanAmparo.DefinicionParametro))]
    public virtual PlanAmparo PlanAmparo { get; set; }

    [ForeignKey(nameof(TipoId))]
    [InverseProperty(nameof(Models.POCO.Tipo.DefinicionParametro))]
    public virtual Tipo Tipo { get; set; }
    [InverseProperty(nameof(DefinicionParametro.Origen))]
    public virtual ICollection<DefinicionParametro> InverseOrigen { get; set; } = new List<DefinicionParametro>();
}
