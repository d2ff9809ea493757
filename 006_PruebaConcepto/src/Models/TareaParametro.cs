/*
 * Describes one task parameter: its names, data type, direction flags, position, consolidation
 * mode, optional format, list reference and validation regex. The full constructor copies every
 * argument and, when a list id is given, also builds a ParametroLista reference. Data annotations
 * carry the validation rules and their messages.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PruebaConcepto.Models
{
    public class TareaParametro
    {
        /// <summary>
        /// Arguments are stored as given, with no checks; the annotations below apply only when a
        /// validator runs over the object.
        /// </summary>
        public TareaParametro(int definicionParametroId, string nombre, string identificador, string descripcion, Modelos.Tipo tipo, bool entrada, bool salida, bool captura, bool presentacion, int posicion, Modelos.Consolidacion consolidacion, string formato, int? parametroListaId, string regexValidacion)
        {

            DefinicionParametroId = definicionParametroId;
            Nombre = nombre;
            Identificador = identificador;
            Descripcion = descripcion;
            Tipo = tipo;
            Entrada = entrada;
            Salida = salida;
            Captura = captura;
            Presentacion = presentacion;
            Posicion = posicion;
            Consolidacion = consolidacion;
            Formato = formato;
            ParametroListaId = parametroListaId;
            RegexValidacion = regexValidacion;
            if (parametroListaId.HasValue)
            {
                // The reference gets an empty name and the ParametroLista entity kind, so only its
                // id matters; a null list id leaves ParametroLista null.
                ParametroLista = new(parametroListaId.Value,"",Entity.ParametroLista);
            }
        }
        /// <summary>
        /// Every property keeps its default, so the non-nullable strings stay null until they are
        /// assigned.
        /// </summary>
        public TareaParametro()
        {
        }
        public bool IsNewRow { get; set; }
        public bool IsChanged { get; set; }
        public EntityInfo? ParametroLista { get; set; }
        public int DefinicionParametroId { get; set; }
        [Required(ErrorMessage = "El nombre es obligatorio")]
        [StringLength(200, MinimumLength = 4, ErrorMessage = "El nombre debe tener entre 4 y 200 caracteres.")]
        public string Nombre { get; set; }
        [Required(ErrorMessage = "El identificador es obligatorio")]
        [StringLength(50, MinimumLength = 4, ErrorMessage = "El identificador debe tener entre 4 y 50 caracteres.")]
        public string Identificador { get; set; }
        [Required(ErrorMessage = "La descripción es obligatoria")]
        [StringLength(4000, MinimumLength = 4, ErrorMessage = "La descripción debe tener entre 4 y 4000 caracteres.")]
        [Display(Name = "Descripción")]
        public string Descripcion { get; set; }
        [Required]
        [Range(typeof(Modelos.Tipo), "Numerico", "Mascara", ErrorMessage = "Debe seleccionar un tipo de dato")]
        public Modelos.Tipo Tipo { get; set; }
        public bool Entrada { get; set; }
        public bool Salida { get; set; }
        public bool Captura { get; set; }
        public bool Presentacion { get; set; }
        /// <summary>
        /// Zero, the int default, fails this check, so a parameter left without a position is
        /// invalid.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "La posición debe ser mayor a 0")]
        public int Posicion { get; set; }
        [Required]
        [Range(typeof(Modelos.Consolidacion), "Ninguna", "CrearFila", ErrorMessage = "Debe seleccionar un tipo de consolidación")]
        public Modelos.Consolidacion Consolidacion { get; set; }
        public string? Formato { get; set; }
        /// <summary>
        /// Changing this id after construction does not rebuild ParametroLista.
        /// </summary>
        public int? ParametroListaId { get; set; }
        public string? RegexValidacion { get; set; }

    }
}
