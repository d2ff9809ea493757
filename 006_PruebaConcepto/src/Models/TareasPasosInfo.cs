/*
 * Defines a workflow's saved state: its steps, transitions, task names and parameter sources. It
 * also holds the current-step and finish flags that ProcesoInfo reads. Grouped parameters live in
 * a dictionary keyed by GrupoInfo. That dictionary is hidden from JSON and exposed instead as a
 * list of key/value pairs, which is turned back into a dictionary on load.
 */
using System;
using System.Text.Json.Serialization;
using Modelos;
using System.Collections.Generic;
using System.Linq;


namespace PruebaConcepto.Models
{
    /// <summary>
    /// Maps a task definition id to its name; SetupDefinicionParametroInfo looks task names up
    /// here.
    /// </summary>
    public record TareasPasosInfo(int DefinicionTareaId, string NombreTarea);
    public class ListaIdentificadoresInfo : List<IdentificadoresInfo> { }


    [Serializable]
    public class WorkflowsInfo
    {
        public int WorkflowId { get; set; }
        public int PasoId { get; set; }
        public int PasoResultadosId { get; set; }

        public int PasoProcesadoId { get; set; }
        public bool ProcesoTerminado { get; set; }
        public bool MostrarSlip { get; set; }
        public DateTime UltimaActualizacion { get; set; }
        public bool ResultadoCondicion { get; set; }
        public List<TareasPasosInfo> TareasPasos { get; set; }
        public List<PasoInfo> Pasos { get; set; }
        public List<PasoTransicionInfo> PasoTransicionInfos { get; set; }

        public ListaIdentificadoresInfo ParametrosGlobales { get; set; }
        public ListaIdentificadoresInfo ParametrosIndividuales { get; set; }

        /// <summary>
        /// System.Text.Json writes dictionary keys only when it can turn them into strings, so this
        /// GrupoInfo-keyed map is ignored and saved through SerializedParametrosGrupales.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public Dictionary<GrupoInfo, ListaIdentificadoresInfo> ParametrosGrupales { get; protected set; }
        /// <summary>
        /// Setting the pair list rebuilds the dictionary. Duplicate keys make ToDictionary throw,
        /// and a null list leaves the dictionary null.
        /// </summary>
        public List<KeyValuePair<GrupoInfo, ListaIdentificadoresInfo>> SerializedParametrosGrupales
        {
            get => ParametrosGrupales?.ToList();
            set => ParametrosGrupales = value?.ToDictionary(x => x.Key, x => x.Value);
        }


        public WorkflowsInfo(
            int workflowId,
            List<TareasPasosInfo> tareasPasos,
            List<PasoInfo> pasos,
            List<PasoTransicionInfo> pasoTransicionInfos,
            ListaIdentificadoresInfo parametrosGlobales,
            ListaIdentificadoresInfo parametrosIndividuales,
            Dictionary<GrupoInfo, ListaIdentificadoresInfo> parametrosGrupales) 
        {
            WorkflowId = workflowId;
            TareasPasos = tareasPasos;
            Pasos = pasos;
            UltimaActualizacion = DateTime.Now;
            PasoTransicionInfos = pasoTransicionInfos;
            ParametrosGlobales = parametrosGlobales;
            ParametrosIndividuales = parametrosIndividuales;
            ParametrosGrupales = parametrosGrupales;
        }
    }
}
