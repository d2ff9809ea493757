/*
 * Holds the state of a running process as a set of workflows, saves and loads it as JSON, and
 * works out which step comes next. GetDefinicionParametroInfo finds a step in a WorkflowsInfo and
 * can follow one of its transitions. It then builds that step's parameter definition, pulling the
 * step's parameters from the global, individual and grouped sources through
 * SetupDefinicionParametroInfo. Deserialize reads the JSON back and runs ConvertirValores and
 * ParseValue over every parameter source. This turns JsonElement values back into numbers,
 * booleans, text or dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Modelos;

namespace PruebaConcepto.Models
{
    /// <summary>
    /// Named list type for one step's parameters, as returned by SetupDefinicionParametroInfo
    /// sorted by Posicion.
    /// </summary>
    public class ListaParametrosInfo : List<ParametroInfo> { }

    [Serializable]
    public class ProcesoInfo
    {
        public string Guid { get; set; }
        public DateTime FechaInicio { get; set; }
        public int PaqueteId { get; set; }
        public List<int> WorkflowIds { get; set; }
        public List<int> ProductoIds { get; set; }
        public List<int> PlanIds { get; set; }
        public string NombreProceso { get; set; }
        public int ProcesoId { get; set; }



        public List<WorkflowsInfo> Workflows { get; set; }

        /// <summary>
        /// A process counts as finished only if at least one workflow shows the slip and every
        /// workflow, with or without the slip, is finished. A null list, no workflows or no
        /// MostrarSlip workflow give false. Example: A (slip, finished) and B (no slip, unfinished)
        /// give false; once B is finished the result is true. JsonIgnore keeps this derived value
        /// out of the saved file.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool ProcesoTerminado
        {
            get
            {
                if (Workflows == null) return false;
                if (Workflows.Any(x => x.MostrarSlip)) return Workflows.All(x => x.ProcesoTerminado);
                return false;
            }
        }

        /// <summary>
        /// Each new process gets a fresh GUID string and the local start time; the id lists are
        /// stored as the same list instances that were passed in.
        /// </summary>
        public ProcesoInfo(string nombreProceso, int procesoId, int paqueteId, List<int> workflowIds, List<int> productoIds, List<int> planIds)
        {
            Guid = System.Guid.NewGuid().ToString();
            FechaInicio = DateTime.Now;
            NombreProceso = nombreProceso;
            ProcesoId = procesoId;
            PaqueteId = paqueteId;
            WorkflowIds = workflowIds;
            ProductoIds = productoIds;
            PlanIds = planIds;
        }

        /// <summary>
        /// The parameterless constructor lets System.Text.Json create the object in Deserialize and
        /// then set its properties.
        /// </summary>
        public ProcesoInfo() { }
        public ProcesoInfo(ProcesoInfo procesoInfo) => Kernel.Helpers.Extensions.ObjectExtensions.CopyObjectProperties(this, procesoInfo);

        /// <summary>
        /// Returns a step's parameter definition, or null when no step can be resolved. A pasoId of
        /// 0 or below selects the first entry of Pasos. With updateStatus, IsProcessed is written
        /// on that located step before any transition is followed, so the flag marks the current
        /// step while the returned definition may describe the next one. With encontrarSiguiente, a
        /// Fin step, a missing transition or a DestinoId of 0 end the walk with null.
        /// </summary>
        public static DefinicionParametroInfoEx GetDefinicionParametroInfo(WorkflowsInfo workflowsInfo, int pasoId, bool encontrarSiguiente, bool resultadoCondicion, bool updateStatus = false, bool isProcessed = false)
        {
            PasoInfo pasoInfo;

            // Busca el primer paso si pasoId es 0
            if (pasoId <= 0)
            {
                pasoInfo = workflowsInfo.Pasos.FirstOrDefault();
                // Keeps pasoId matching the chosen step, because the transition lookup below
                // filters on it.
                pasoId = pasoInfo?.PasoId ?? 0;
            }
            else pasoInfo = workflowsInfo.Pasos.FirstOrDefault(x => x.PasoId == pasoId);

            if (pasoInfo is null)
            { 
                return null;
            }

            if(updateStatus)
                pasoInfo.IsProcessed = isProcessed;


            // Hay que indicar a quien llama que ya no hay más pasos en la transición.
            if (encontrarSiguiente)
            {
                if (pasoInfo.TipoPaso == TipoPaso.Fin) return null;

                // Busca el paso de la transición y devuelve el paso siguiente.
                var pasoTransicionInfos = workflowsInfo.PasoTransicionInfos.Where(x => x.PasoId == pasoId);
                if (pasoTransicionInfos == null) return null;

                // Example: a step whose transitions lead to 7 and then 9 goes to 7 when the
                // condition is true and to 9 when it is false; with a single transition both cases
                // pick it.
                var pasoTransicionInfo = resultadoCondicion ? pasoTransicionInfos.FirstOrDefault() : pasoTransicionInfos.LastOrDefault();
                if (pasoTransicionInfo == null || pasoTransicionInfo.DestinoId == 0) return null;

                // If no step has DestinoId the destination step is missing and null is returned.
                pasoInfo = workflowsInfo.Pasos.FirstOrDefault(x => x.PasoId == pasoTransicionInfo.DestinoId);
                if (pasoInfo is null) return null;
            }

            
            // The definition starts with no task; SetupDefinicionParametroInfo fills
            // DefinicionTareaId and Tarea from the tasks it finds for this step.
            var definicionParametroInfo = new DefinicionParametroInfo() { PasoId = pasoInfo.PasoId, Paso = pasoInfo.NombrePaso, TipoPaso = pasoInfo.TipoPaso };


            // Pasa los parámetros globales
            definicionParametroInfo.ParametrosGlobales = SetupDefinicionParametroInfo(definicionParametroInfo, workflowsInfo.ParametrosGlobales, workflowsInfo, out _);
            definicionParametroInfo.ParametrosIndividuales = SetupDefinicionParametroInfo(definicionParametroInfo, workflowsInfo.ParametrosIndividuales, workflowsInfo, out _);
            
            // Se crea un nuevo con los grupos ordenados por la posición
            var grupos = new Dictionary<GrupoInfoEx, ListaParametrosInfo>();
            foreach (var grupo in workflowsInfo.ParametrosGrupales)
            {
                // Groups with no parameters for this step are dropped, which also keeps an empty
                // group's int.MaxValue minimum out of the ordering.
                var parametros = SetupDefinicionParametroInfo(definicionParametroInfo, grupo.Value, workflowsInfo, out var posicionMinima);
                if(parametros.Count > 0)
                    grupos.Add(new GrupoInfoEx(grupo.Key, posicionMinima), parametros);
            }
            // Groups are ordered by their smallest parameter position: a group whose parameters
            // start at 2 comes before one starting at 5, whatever their order in
            // ParametrosGrupales.
            grupos = grupos.OrderBy(x => x.Key.PosicionMinima).ToDictionary(x => x.Key, x => x.Value);
            
            foreach (var grupo in grupos)
            {
                definicionParametroInfo.ParametrosGrupales.Add(grupo.Key.GrupoInfo, grupo.Value);
            }
            // Every definition returned by this method has IsEnabled set to true.
            return new DefinicionParametroInfoEx(definicionParametroInfo) { IsEnabled = true };
        }

        /// <summary>
        /// Returns null when the file is missing, when the JSON yields null or when any step
        /// throws. Exceptions are logged at Error level only if a logger is given and that level is
        /// enabled.
        /// </summary>
        public static ProcesoInfo Deserialize(string fileName, Microsoft.Extensions.Logging.ILogger logger)
        {
            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    // Lee y deserializa el objeto desde el archivo JSON.
                    var jsonContent = System.IO.File.ReadAllText(fileName);
                    var procesoInfo = System.Text.Json.JsonSerializer.Deserialize<ProcesoInfo>(jsonContent);
                    if (procesoInfo != null)
                    {
                        // Workflows must be present in the JSON; a null list throws here, lands in
                        // the catch and the method returns null.
                        foreach(var workflowInfo in procesoInfo.Workflows)
                        {

                            ConvertirValores(workflowInfo.ParametrosGlobales, logger);
                            ConvertirValores(workflowInfo.ParametrosIndividuales, logger);
                            
                            // ParametrosGrupales was rebuilt from SerializedParametrosGrupales
                            // while deserializing, so grouped values get converted here too.
                            foreach (var grupo in workflowInfo.ParametrosGrupales)
                                ConvertirValores(grupo.Value, logger);
                            

                        }
                        return procesoInfo;
                    }

                }
                catch (Exception ex)
                {
                    if (logger is not null && logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Error))
                        logger.LogError(ex, "Error en Deserialize; {msg}", ex.Message);
                }
            }

            return null;

        }

        /// <summary>
        /// Pairs a group with its lowest parameter position, used only to sort groups in
        /// GetDefinicionParametroInfo.
        /// </summary>
        private record GrupoInfoEx(GrupoInfo GrupoInfo, int PosicionMinima);


        /// <summary>
        /// Converts each value in place and writes the resulting type back to Tipo. Each value is
        /// parsed with the type left by the one before it, and when values differ in kind the last
        /// one decides Tipo.
        /// </summary>
        private static void ConvertirValores(List<IdentificadoresInfo> fuente, Microsoft.Extensions.Logging.ILogger logger)
        {
            // Convierte los parámetros al tipo especificado
            foreach (var identificadoresInfo in fuente)
            {
                for (int i = 0; i < identificadoresInfo.Valores.Count; i++)
                {
                    var tipoValor = identificadoresInfo.Tipo;
                    identificadoresInfo.Valores[i] = ParseValue(identificadoresInfo.Valores[i], ref tipoValor, logger);
                    identificadoresInfo.Tipo = tipoValor;
                }

                // The converted Valores are then assigned to every parameter under this item's
                // steps and tasks, so those parameters carry the same values as their identifier.
                if (identificadoresInfo.PasosInfos != null)
                {
                    var tareas = identificadoresInfo.PasosInfos
                        .SelectMany(p => p.TareasInfos
                            .SelectMany(t => t.ListaParametros))
                        .ToList();

                    foreach (var parametro in tareas)
                    {
                        parametro.Valores = identificadoresInfo.Valores;
                    }

                }

            }
        }

        /// <summary>
        /// Converts a value to the type named by tipo and may change tipo along the way. A null
        /// input is returned unchanged. A JsonElement first fixes the type from its JSON kind. A
        /// string forces Texto even if tipo was Fecha or Numerico, a number becomes Numerico and is
        /// returned at once as a double, and true or false become Booleano.
        /// </summary>
        public static object ParseValue(object valor, ref Modelos.Tipo tipo, Microsoft.Extensions.Logging.ILogger logger)
        {
            // === Aquí empieza la conversión de tipos
            if (valor != null)
            {
                if (valor is System.Text.Json.JsonElement jsonValue)
                {
                    switch (jsonValue.ValueKind)
                    {
                        case System.Text.Json.JsonValueKind.String:
                            tipo = Modelos.Tipo.Texto;
                            break;
                        case System.Text.Json.JsonValueKind.Number:
                            tipo = Modelos.Tipo.Numerico;
                            if (jsonValue.TryGetDouble(out double numero)) return numero;
                            break;
                        case System.Text.Json.JsonValueKind.True:
                        case System.Text.Json.JsonValueKind.False:
                            tipo = Modelos.Tipo.Booleano;
                            break;
                        case System.Text.Json.JsonValueKind.Object:
                            // A JSON value {} yields null, while a non-empty object falls through
                            // to the switch below with the current tipo.
                            if (!jsonValue.EnumerateObject().Any()) return null;
                            break;
                    }
                }
                    
                // Everything else is converted from its text; with tipo Numerico the string "4.5"
                // becomes the double 4.5, parsed under the current culture.
                var strVal = valor?.ToString();

                try
                {
                    // Types other than the four listed leave the value as it is.
                    valor = tipo switch
                    {
                        Modelos.Tipo.Numerico => double.Parse(strVal),
                        Modelos.Tipo.Booleano => bool.Parse(strVal),
                        Modelos.Tipo.Texto => strVal,
                        Modelos.Tipo.Fecha => DateTime.Parse(strVal),
                        _ => valor
                    };
                }
                catch(Exception ex)
                {
                    // A failed parse leaves valor as it was before the switch, so the caller still
                    // gets a value while tipo may already have been changed above.
                    if (logger is not null && logger.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Error))
                        logger.LogError(ex, "Error en ParseValue");
                }
            }
            // === Fin de la conversión de tipos

            return valor;
        }


        /// <summary>
        /// Collects the parameters of every task listed for the definition's step, across all
        /// source items that have PasosInfos. Returns them sorted by Posicion and reports the
        /// smallest position found. With no match the list is empty and posicionMinima stays
        /// int.MaxValue.
        /// </summary>
        private static ListaParametrosInfo SetupDefinicionParametroInfo(DefinicionParametroInfo definicionParametroInfo, List<IdentificadoresInfo> fuente, WorkflowsInfo workflowsInfo, out int posicionMinima)
        {
            posicionMinima = int.MaxValue;
            // Read once per call: if Tarea is still empty, every task found in this call
            // overwrites DefinicionTareaId and Tarea, so the last one wins. Once a call has set a
            // non-empty name, later calls for the same definition leave it.
            bool esPasoTarea = string.IsNullOrEmpty(definicionParametroInfo.Tarea);
            int pasoId = definicionParametroInfo.PasoId;
            var lista = new List<ParametroInfo>();
            foreach (var identificadoresInfo in fuente.Where(x => x.PasosInfos is not null))
            {
                foreach (var pasoInfo in identificadoresInfo.PasosInfos.Where(x => x.PasoId == pasoId))
                {
                    foreach (var tareaInfo in pasoInfo.TareasInfos)
                    {
                        if (esPasoTarea)
                        {
                            // The task name comes from TareasPasos, matched by DefinicionTareaId.
                            var tarea = workflowsInfo.TareasPasos.FirstOrDefault(x => x.DefinicionTareaId == tareaInfo.DefinicionTareaId);
                            definicionParametroInfo.DefinicionTareaId = tareaInfo.DefinicionTareaId;
                            definicionParametroInfo.Tarea = tarea.NombreTarea;
                        }

                        foreach(var parametroInfo in tareaInfo.ListaParametros)
                        {
                            posicionMinima = Math.Min(posicionMinima, parametroInfo.Posicion);
                            lista.Add(parametroInfo);
                        }
                    }
                }
            }

            var parametros = new ListaParametrosInfo();

            // Example: positions 3, 1 and 2 give posicionMinima 1 and the order 1, 2, 3; OrderBy
            // is stable, so equal positions keep their collected order.
            foreach (var parametro in lista.OrderBy(x => x.Posicion))
            {
                parametros.Add(parametro);
            }

            return parametros;

        }
    }
}
