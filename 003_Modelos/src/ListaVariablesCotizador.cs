/*
 * Bundles the global, per-group and per-individual rule parameters with the operation's outcome.
 */
using System.Collections.Generic;

namespace Modelos
{
    public class ListaVariablesCotizador
    {
        public List<int> DefinicionTareaIds { get; set; } = new List<int>();
        public ListaParametrosReglas ParametrosGlobales { get; set; }  = new ListaParametrosReglas();
        /// <summary>
        /// GrupoInfo is a record, so keys compare by value: two instances with equal id, identifier
        /// and name share one entry.
        /// </summary>
        public Dictionary<GrupoInfo, List<ListaParametrosReglas>> ParametrosGrupales { get; set; }  = new Dictionary<GrupoInfo, List<ListaParametrosReglas>>();
        public List<ListaParametrosReglas>  ParametrosIndividuales { get; set; }  = new List<ListaParametrosReglas>();
        /// <summary>
        /// Unset, this defaults to Succeeded, the enum's first member.
        /// </summary>
        public ResultadoOperacion ResultadoOperacion { get; set; }
        public string? MensajeOperacion { get; set; }
        public bool ResultadoCondicion { get; set; }
        public bool EsCondicional { get; set; }
    }   
}
