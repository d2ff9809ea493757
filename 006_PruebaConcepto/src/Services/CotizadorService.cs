/*
 * Runs one quotation step. It loads the rule definitions for the step's task ids from the database
 * in Orden order and applies each rule to the parameter lists held in a ListaVariablesCotizador,
 * then returns that same object marked as succeeded or failed. Before and after every rule,
 * individual and group rows are consolidated: into single global values, or into the rows of a
 * destination group through a SQL Server temporary table and a generated GROUP BY query. Function
 * rules are compiled and run by RuleRunner, either once globally or once per individual or group
 * row, and the fields of the first result are written back into the matching parameter list. The
 * current ListaVariablesCotizador, the rule's Tareaid and the ExpandoObject of global values are
 * kept on the instance, so ProcesarPaso must set them before any helper runs.
 */
using Compiler;
using CompilerCore;
using Infraestructura.Data;
using Infraestructura.Models.POCO;
using Kernel.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Modelos;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;

namespace PruebaConcepto.Services
{
    /// <summary>
    /// Keeps the step being processed in instance properties. A second ProcesarPaso call on the
    /// same instance replaces ListaVariablesCotizador and Tareaid, and reuses the
    /// ParametrosGlobales expando together with the keys left on it by earlier calls.
    /// </summary>
    public class CotizadorService
    {
        /// <summary>
        /// Only queried in this class, for rule, parameter and group definitions; no changes are
        /// saved through it.
        /// </summary>
        private readonly ValvitoDbContext _valvitoDbContext;
        private readonly ILogger<CotizadorService> _logger;
        /// <summary>
        /// Supplies the "DefaultConnection" string used to open the separate SqlConnection on which
        /// each destination group is built.
        /// </summary>
        private readonly IConfiguration _configuration;

        public CotizadorService(ValvitoDbContext valvitoDbContext, ILogger<CotizadorService> logger, IConfiguration configuration)
        {
            _valvitoDbContext = valvitoDbContext;
            _logger = logger;
            _configuration = configuration;
        }

        // Parametros globales por el uso el tipo dinamico, para que persistan en los procesos
        private dynamic ParametrosGlobales { get; set; }

        // Parametros individuales por el uso el tipo dinamico, para que persistan en los procesos
        private List<dynamic> ParametrosIndividuales { get; set; }

        // Parametros grupales por el uso el tipo dinamico, para que persistan en los procesos
        private Dictionary<string, List<dynamic>> ParametrosGrupales { get; set; }

        /// <summary>
        /// The step being processed. ProcesarPaso assigns it first, and every helper reads and
        /// writes through it, so its lists are changed in place and the caller sees the changes on
        /// the object it passed in.
        /// </summary>
        private ListaVariablesCotizador ListaVariablesCotizador { get; set; }
        /// <summary>
        /// Task id of the rule now running. The definition lookups in ActualizarSalida,
        /// AgruparGrupal, AgruparIndividual and CrearParametroGrupal filter DefinicionParametro
        /// rows by it.
        /// </summary>
        private int Tareaid { get; set; }

        /// <summary>
        /// Applies every rule of the step's tasks in order. An exception from any rule stops the
        /// loop and is reported through MensajeOperacion and ResultadoOperacion rather than
        /// rethrown, so callers must check ResultadoOperacion. mostrarSlip becomes true when any
        /// SLIP rule is reached and is never reset, even if a later rule fails.
        /// </summary>
        public ListaVariablesCotizador ProcesarPaso(ListaVariablesCotizador listaVariablesCotizador, out bool mostrarSlip)
        {
            // Set first so the out value is false whenever no SLIP rule is reached, including when
            // the rule query itself throws.
            mostrarSlip = false;
            try
            {
                Kernel.Helpers.Helpers.NEStopwatch watch = Kernel.Helpers.Helpers.NEStopwatch.StartNew();
                
                ListaVariablesCotizador = listaVariablesCotizador;
                // Rules from all task ids in DefinicionTareaIds are merged and sorted only by
                // Orden, so rules of different tasks interleave by that value.
                // DefinicionAgrupacion is included because EjecutarReglaGrupal uses its Nombre in
                // the missing-group error.
                List<DefinicionRegla> reglasTarea = _valvitoDbContext.DefinicionRegla.Where(x => ListaVariablesCotizador.DefinicionTareaIds.Contains(x.DefinicionTareaId))
                    .OrderBy(x => x.Orden).Include(y => y.DefinicionAgrupacion).AsNoTracking().ToList();

                _logger.LogInformation("Fase1 tomó {Watch}", watch);

                foreach (DefinicionRegla regla in reglasTarea)
                {
                    watch.Restart();
                    // Assigned before the entry pass so the destination queries and definition
                    // lookups of both grouping passes use this rule's task.
                    Tareaid = regla.DefinicionTareaId;

                    // Entry pass. With salida false, the filters select parameters flagged Entrada
                    // but not Salida, so consolidated inputs exist as globals or destination-group
                    // rows before the rule reads them.
                    AgruparParametros(ListaVariablesCotizador, false);

                    _logger.LogInformation("Fase2 tomó {Watch}", watch);

                    watch.Restart();
                   
                    _logger.LogInformation("Fase3 tomó {Watch}", watch);

                    // ReglaTipoId and AlcanceTipoId are cast straight to the enums. An id with no
                    // case, or a Validacion rule, only triggers the two grouping passes and runs
                    // nothing.
                    switch ((Models.ReglaTipo)regla.ReglaTipoId)
                    {
                        case Models.ReglaTipo.Funcion:
                            switch ((TipoAlcance)regla.AlcanceTipoId)
                            {
                                case TipoAlcance.Individual:
                                    EjecutarReglaIndividual(regla);
                                    break;

                                case TipoAlcance.Grupal:
                                    EjecutarReglaGrupal(regla);
                                    break;

                                case TipoAlcance.Global:
                                    EjecutarReglaGlobal(regla);
                                    break;

                                default:
                                    break;
                            }

                            break;

                        case Models.ReglaTipo.ProcedimientoLectura:
                            // Procedure and read-method rules get the shared
                            // ListaVariablesCotizador and change it themselves; no
                            // ActualizarSalida step follows them here.
                            EjecutarReglaSP(regla);
                            break;

                        case Models.ReglaTipo.MetodoLectura:
                            EjecutarReglaMetodoLectura(regla);
                            break;

                        case Models.ReglaTipo.SLIP:
                            // A SLIP rule only raises the flag; its rule text is not executed
                            // here.
                            mostrarSlip = true;
                            break;

                        case Models.ReglaTipo.Validacion:
                            break;

                        default:
                            break;
                    }

                    watch.Restart();

                    _logger.LogInformation("Antes de AgruparParametros");

                    // Exit pass. With salida true, the parameters flagged Salida are consolidated,
                    // including ones the rule has just created through ActualizarSalida with flags
                    // copied from their definitions.
                    AgruparParametros(ListaVariablesCotizador, true);

                    _logger.LogInformation("Fase4 tomó {Watch}", watch);
                }

                // Reached only when every rule and both grouping passes ran without throwing. The
                // empty message marks success.
                ListaVariablesCotizador.MensajeOperacion = "";
                ListaVariablesCotizador.ResultadoOperacion = ResultadoOperacion.Succeeded;

                // Returns the argument, which is the same reference as the ListaVariablesCotizador
                // property, so every change made through the property is on it.
                return listaVariablesCotizador;
            }
            catch (Exception ex)
            {
                // Any exception from the database, the compiler, a runner or the grouping SQL ends
                // up here. Changes already made by earlier rules in this call stay on the object
                // and are not undone.
                ListaVariablesCotizador.MensajeOperacion = ex.Message;
                ListaVariablesCotizador.ResultadoOperacion = ResultadoOperacion.Failed;
                _logger.LogError(ex, "Error al ejecutar el paso");
                return listaVariablesCotizador;
            }
        }

        /// <summary>
        /// Este método solo se esta usando para agregar algún parametro faltante por que el sp no esta retornando eso en las salidas de los paramtros
        /// </summary>
        private void Funciontmp()
        {
            foreach (ListaParametrosReglas parametrosSalida in ListaVariablesCotizador.ParametrosIndividuales)
            {
                List<string> parametrosValidar = new List<string>() { "LimiteBasico", "LimiteSeleccionadoCapaBasicaSMMLVPasajero" };
                foreach (string Column in parametrosValidar.ToList())
                {
                    if (!parametrosSalida.Exists(x => x.Identificador == Column))
                    {
                        ParametrosReglas itemNombre = new ParametrosReglas
                        {
                            Valor = 0,
                            Actualizado = true,
                            Entrada = false,
                            Salida = false,
                            Identificador = Column
                        };

                        parametrosSalida.Add(itemNombre);
                    }
                }
            }
        }

        /// <summary>
        /// Compiles the rule text only to check it; nothing runs and no step state is touched. A
        /// null compiler result, or a result with no message, gives "Error desconocido". Any state
        /// other than State.Ok counts as invalid.
        /// </summary>
        public bool ValidarRegla(string regla, out string errorMessage)
        {
            CompilerResult compiled = Compiler.Compiler.Compile(regla);

            if (compiled != null && compiled.State == Compiler.State.Ok)
            {
                errorMessage = string.Empty;
                return true;
            }
            else
            {
                errorMessage = compiled?.Message ?? "Error desconocido";
                return false;
            }
        }

        private void EjecutarReglaSP(DefinicionRegla regla)
        {
            // The runner receives the raw rule text and the step itself. Nothing is compiled here,
            // and what is read or written depends on RuleRunnerSP.
            RuleRunnerSP runner = new RuleRunnerSP
            {
                Rule = regla.Regla,
                ListaVariablesCotizador = ListaVariablesCotizador
            };

            runner.Run();
        }

        private void EjecutarReglaMetodoLectura(DefinicionRegla regla)
        {
            // Same hand-off as the stored-procedure case, with RuleRunnerMetodoLectura in charge
            // of the step's data.
            RuleRunnerMetodoLectura runner = new RuleRunnerMetodoLectura
            {
                Rule = regla.Regla,
                ListaVariablesCotizador = ListaVariablesCotizador
            };

            runner.Run();
        }

        /// <summary>
        /// Runs a compiled function rule once for each row of the group whose
        /// DefinicionAgrupacionId equals the rule's. Each run sees that row's values and the global
        /// values, and the runner also receives the full group and individual lists. If the group
        /// is missing, the method throws and ProcesarPaso reports Failed.
        /// </summary>
        private void EjecutarReglaGrupal(DefinicionRegla regla)
        {
            // The global expando is created once per service instance and then kept. Values are
            // refreshed from the list before every function rule, but a key whose parameter has
            // left the list stays on the expando.
            if (ParametrosGlobales == null)
            {
                ParametrosGlobales = new System.Dynamic.ExpandoObject();
            }

            //Se consolida la lista de ParametrosGlobales en ParametrosGlobales
            ConsolidarGlobal(ListaVariablesCotizador.ParametrosGlobales);

            //Buscamos el grupo sobre el que se debe ejecutar la regla
            List<GrupoInfo> gruposTmp = ListaVariablesCotizador.ParametrosGrupales.Keys.ToList();
            List<ListaParametrosReglas> listaParametrosRegla = new List<ListaParametrosReglas>();
            // Takes the first group key with the rule's id. The error text reads the
            // DefinicionAgrupacion included by the rule query in ProcesarPaso.
            GrupoInfo grupoinfo = gruposTmp.FirstOrDefault(x => x.DefinicionAgrupacionId == regla.DefinicionAgrupacionId) ?? throw new Exception("No se ha definido el grupo " + regla.DefinicionAgrupacion.Nombre);
            listaParametrosRegla = ListaVariablesCotizador.ParametrosGrupales[grupoinfo];

            // Compiled once per rule; the same instruction list is reused for every row.
            CompilerResult rule = Compiler.Compiler.Compile(regla.Regla);

            if (rule.State == Compiler.State.Ok)
            {
                //La regla es para procesar cada fila de la lista de salida
                foreach (ListaParametrosReglas item in listaParametrosRegla)
                {
                    // A fresh expando for each row keeps one row's values from leaking into the
                    // next run.
                    dynamic ListaVariable = new System.Dynamic.ExpandoObject();

                    //Convierto la lista de parametros de salida en un tipo dinamico
                    ConsolidarParametros(item, ListaVariable);

                    //Ejecutamos la regla
                    RuleRunner runner = new RuleRunner(_logger);

                    // Row variables are registered before the globals. How a name present in both
                    // is resolved is up to RuleRunner.
                    runner.RegisterVariable(ListaVariable);
                    runner.RegisterVariable(ParametrosGlobales);
                    runner.InstructionList = rule.Instructions;

                    runner.ParametrosGrupales = ListaVariablesCotizador.ParametrosGrupales;
                    runner.ParametrosIndividuales = ListaVariablesCotizador.ParametrosIndividuales;

                    // An empty result leaves the row as it was. Otherwise ActualizarSalida applies
                    // only the first dynamic in the list.
                    List<dynamic> salida = runner.Run();
                    if (salida.Count > 0)
                    {
                        // Grupal scope plus the rule's group id makes ActualizarSalida fill new
                        // fields from DefinicionParametro. A null group id becomes 0, which drops
                        // the group condition from that lookup.
                        ActualizarSalida(item, salida, (int)TipoAlcance.Grupal, regla.DefinicionAgrupacionId ?? 0);
                    }
                }
            }
            else
            {
                // The compiler message becomes the exception message and so ends up in the step's
                // MensajeOperacion.
                throw new Exception(rule.Message);
            }
        }

        /// <summary>
        /// Runs the compiled rule once, with only the global expando registered, and writes the
        /// first result's fields into the ParametrosGlobales list. Alcance stays 0, so fields the
        /// rule creates get an inferred type and no definition lookup.
        /// </summary>
        private void EjecutarReglaGlobal(DefinicionRegla regla)
        {
            if (ParametrosGlobales == null)
            {
                ParametrosGlobales = new System.Dynamic.ExpandoObject();
            }

            // Copies the list into the expando; when a list has repeated identifiers, the later
            // entry's value is the one kept.
            ConsolidarGlobal(ListaVariablesCotizador.ParametrosGlobales);

            CompilerResult rule = Compiler.Compiler.Compile(regla.Regla);

            if (rule.State == Compiler.State.Ok)
            {
                RuleRunner runner = new RuleRunner(_logger);
                runner.RegisterVariable(ParametrosGlobales);
                runner.InstructionList = rule.Instructions;

                runner.ParametrosGrupales = ListaVariablesCotizador.ParametrosGrupales;
                runner.ParametrosIndividuales = ListaVariablesCotizador.ParametrosIndividuales;
                List<dynamic> salida = runner.Run();

                if (salida.Count > 0)
                {
                    // Updates the list, not the expando. The expando picks up these values at the
                    // next ConsolidarGlobal call.
                    ActualizarSalida(ListaVariablesCotizador.ParametrosGlobales, salida);
                }
            }
            else
            {
                throw new Exception(rule.Message);
            }
        }

        /// <summary>
        /// Same flow as the group runner, but over every individual row. ActualizarSalida is called
        /// with no scope, so fields created by an individual rule are not matched to
        /// DefinicionParametro and are not marked PasoActual here.
        /// </summary>
        private void EjecutarReglaIndividual(DefinicionRegla regla)
        {
            if (ParametrosGlobales == null)
            {
                ParametrosGlobales = new System.Dynamic.ExpandoObject();
            }

            ConsolidarGlobal(ListaVariablesCotizador.ParametrosGlobales);

            CompilerResult rule = Compiler.Compiler.Compile(regla.Regla);

            if (rule.State == Compiler.State.Ok)
            {
                //La regla es para procesar cada fila de la lista de salida
                foreach (ListaParametrosReglas item in ListaVariablesCotizador.ParametrosIndividuales)
                {
                    dynamic ListaVariable = new System.Dynamic.ExpandoObject();

                    //Convierto la lista de parametros de salida en un tipo dinamico
                    ConsolidarParametros(item, ListaVariable);

                    //Ejecutamos la regla
                    RuleRunner runner = new RuleRunner(_logger);

                    runner.RegisterVariable(ListaVariable);
                    runner.RegisterVariable(ParametrosGlobales);
                    runner.InstructionList = rule.Instructions;

                    runner.ParametrosGrupales = ListaVariablesCotizador.ParametrosGrupales;
                    runner.ParametrosIndividuales = ListaVariablesCotizador.ParametrosIndividuales;
                    List<dynamic> salida = runner.Run();

                    if (salida.Count > 0)
                    {
                        ActualizarSalida(item, salida);
                    }
                }
            }
            else
            {
                throw new Exception(rule.Message);
            }
        }

        /// <summary>
        /// Merges the fields of the first runner result into one parameter list. An existing
        /// identifier gets the new value and Actualizado; a new one is appended with a type
        /// inferred from its runtime value, and when alcance is above 0 the type and flags come
        /// from the matching DefinicionParametro instead. Example: {Prima: 120.5, value: true} on a
        /// row holding Prima sets Prima to 120.5 and, if EsCondicional, sets ResultadoCondicion to
        /// true.
        /// </summary>
        private void ActualizarSalida(ListaParametrosReglas registro, List<dynamic> resultado, int alcance = 0, int grupo = 0)
        {
            dynamic dyn = resultado[0];
            // The result must be a string-keyed dictionary, such as an ExpandoObject. Any other
            // type gives null here, and the loop below then throws.
            var dict = dyn as IDictionary<string, dynamic>;
            bool existe;

            foreach (var item in dict)
            {
                if (item.Key != "value")
                {
                    //Busco si la columna retornada en la salida de la regla ya esta en la lista de registro de parametros
                    existe = registro.Exists(x => x.Identificador == item.Key);
                    if (existe)
                    {
                        // When the list holds duplicates, only the first entry with this
                        // Identificador is updated.
                        ParametrosReglas itemAux = registro.Where(x => x.Identificador == item.Key).First();
                        itemAux.Valor = item.Value;
                        itemAux.Actualizado = true;
                    }
                    else // Como no existe en la lista la agrego
                    {
                        //Creo el parametro para incluirlo en la lista de variables
                        ParametrosReglas itemNombre = new ParametrosReglas
                        {
                            Valor = item.Value,
                            Actualizado = true,
                            Entrada = false,
                            Salida = false,
                            Identificador = item.Key.Trim()
                        };

                        // Inference order: double and int give Numerico, then DateTime gives
                        // Fecha, bool gives Booleano and string gives Texto. Anything else, null
                        // included, is Desconocido.
                        if (item.Value is double)
                        {
                            itemNombre.Tipo = Modelos.Tipo.Numerico;
                        }
                        else if (item.Value is int)
                        {
                            itemNombre.Tipo = Modelos.Tipo.Numerico;
                        }
                        else if (item.Value is DateTime)
                        {
                            itemNombre.Tipo = Modelos.Tipo.Fecha;
                        }
                        else if (item.Value is bool)
                        {
                            itemNombre.Tipo = Modelos.Tipo.Booleano;
                        }
                        else if (item.Value is string)
                        {
                            itemNombre.Tipo = Modelos.Tipo.Texto;
                        }
                        else
                        {
                            itemNombre.Tipo = Modelos.Tipo.Desconocido;
                        }

                        if (alcance > 0)
                        {
                            // A grupo of 0 or below drops the group condition, so the first
                            // definition of this task and scope with that identifier is used.
                            DefinicionParametro? parametroAux = _valvitoDbContext.DefinicionParametro.Where(x => x.Identificador == item.Key.Trim() && x.DefinicionTareaId == Tareaid && (grupo <= 0 || x.DefinicionAgrupacionId == grupo) && x.AlcanceTipoId == alcance).Include(y => y.DefinicionAgrupacion).FirstOrDefault();
                            if (parametroAux != null)
                            {
                                itemNombre.Entrada = parametroAux.Entrada;
                                itemNombre.Salida = parametroAux.Salida;
                                // Marking the field PasoActual is what lets the grouping passes,
                                // which require that flag, consolidate it later.
                                itemNombre.PasoActual = true;
                                itemNombre.Consolidacion = (Modelos.Consolidacion)parametroAux.ConsolidacionTipoId;
                                // The defined type replaces the one inferred from the value.
                                itemNombre.Tipo = (Modelos.Tipo)parametroAux.TipoId;
                                if (parametroAux.DefinicionAgrupacion != null)
                                {
                                    itemNombre.DefinicionAgrupacion = parametroAux.DefinicionAgrupacion.Identificador;
                                    itemNombre.DefinicionAgrupacionId = parametroAux.DefinicionAgrupacion.DefinicionAgrupacionId;
                                }
                                if (parametroAux.DefinicionAgrupacionIdDestino.HasValue)
                                {
                                    // A second query is needed because parametroAux only includes
                                    // the source group, not the destination one.
                                    DefinicionAgrupacion? agrupacionDestino = _valvitoDbContext.DefinicionAgrupacion.Where(x => x.DefinicionAgrupacionId == parametroAux.DefinicionAgrupacionIdDestino).FirstOrDefault();
                                    if (agrupacionDestino != null)
                                    {
                                        itemNombre.DefinicionAgrupacionDestino = agrupacionDestino.Identificador;
                                        itemNombre.DefinicionAgrupacionIdDestino = agrupacionDestino.DefinicionAgrupacionId;
                                    }
                                }
                            }
                        }
                        // Appended to the same row, so later rules in the step can read it and the
                        // exit pass can consolidate it.
                        registro.Add(itemNombre);
                    }
                }
                else
                {
                    // When the step is not conditional, the "value" field is dropped.
                    if (ListaVariablesCotizador.EsCondicional)
                    {
                        ListaVariablesCotizador.ResultadoCondicion = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each parameter into the expando under its Identificador, overwriting a key that
        /// exists and adding one that does not. Keys absent from the list are left alone. With A=1,
        /// B=2, A=3 the expando ends with A=3 and B=2. The expando must already exist.
        /// </summary>
        private static void ConsolidarParametros(List<ParametrosReglas> Parametros, dynamic salida)
        {
            var dict = salida as IDictionary<string, dynamic>;

            foreach (var item in Parametros)
            {
                if (dict.ContainsKey(item.Identificador))
                {
                    dict[item.Identificador] = item.Valor;
                }
                else
                {
                    dict.Add(item.Identificador, item.Valor);
                }
            }
        }

        /// <summary>
        /// The parameter shadows the property of the same name, which is why the property is
        /// reached through this. The property starts null, so each Ejecutar method creates it
        /// before calling here.
        /// </summary>
        private void ConsolidarGlobal(List<ParametrosReglas> ParametrosGlobales)
        {
            ConsolidarParametros(ParametrosGlobales, this.ParametrosGlobales);
        }

        /// <summary>
        /// Turns each parameter row into its own expando and appends them in the same order; within
        /// a row, the last duplicate Identificador wins. The grouping code then reads these
        /// expandos as dictionaries by name.
        /// </summary>
        private static void ConsolidarIndividual(List<ListaParametrosReglas> ParametrosIndividuales, List<dynamic> listaVariable)
        {
            foreach (var item in ParametrosIndividuales)
            {
                dynamic ListaVariable = new System.Dynamic.ExpandoObject();
                var dict = ListaVariable as IDictionary<string, dynamic>;
                foreach (var itemSalida in item)
                {
                    if (dict.ContainsKey(itemSalida.Identificador))
                    {
                        dict[itemSalida.Identificador] = itemSalida.Valor;
                    }
                    else
                    {
                        dict.Add(itemSalida.Identificador, itemSalida.Valor);
                    }
                }
                listaVariable.Add(ListaVariable);
            }
        }

        /// <summary>
        /// Individual rows are grouped first. A destination group just rebuilt from individual rows
        /// is therefore already in the snapshot that AgruparGrupal walks, and is consolidated in
        /// the same pass.
        /// </summary>
        private void AgruparParametros(ListaVariablesCotizador listaVariablesCotizador, bool salida)
        {
            AgruparIndividual(listaVariablesCotizador.ParametrosIndividuales, salida);
            AgruparGrupal(listaVariablesCotizador.ParametrosGrupales, salida);            
        }

        /// <summary>
        /// For each non-empty group, turns its aggregate parameters into globals, then rebuilds
        /// every destination group defined for it from a temporary SQL table.
        /// </summary>
        private void AgruparGrupal(Dictionary<GrupoInfo, List<ListaParametrosReglas>> parametrosGrupales, bool salida)
        {
            if (parametrosGrupales.Count == 0)
            {
                return;
            }
            // A snapshot of the dictionary. CrearParametroGrupal replaces or adds entries of
            // ParametrosGrupales inside this loop, and changing a dictionary while it is being
            // enumerated would throw.
            var grupos = parametrosGrupales.ToDictionary(x => x.Key, x => x.Value);
            foreach (var grupo in grupos)
            {
                // Empty groups are skipped because First below needs at least one row.
                if (grupo.Value.Count == 0)
                {
                    continue;
                }

                List<ListaParametrosReglas> filasGrupo = grupo.Value;
                //Convierto la lista de parametrosSalida en una lista dynamic
                List<dynamic> listaFilas = new List<dynamic>();
                // Rows become expandos so the column extraction and CreaDataTable can read values
                // by identifier.
                ConsolidarIndividual(filasGrupo, listaFilas);

                // The first row decides which parameters are consolidated; fields that only later
                // rows hold are ignored.
                ListaParametrosReglas first = filasGrupo.First();
                //Obtengo la lista de parámetros del grupo consolidacion != x
                List<ParametrosReglas> parametrosConsolidar = new List<ParametrosReglas>();
                // A candidate must belong to this group by identifier, have no destination group,
                // be marked PasoActual and match the pass. Which consolidation kinds actually
                // produce a value is settled by the switch below.
                parametrosConsolidar = first.Where(x => x.PasoActual && string.IsNullOrEmpty(x.DefinicionAgrupacionDestino) && x.DefinicionAgrupacion == grupo.Key.Identificador
                    && (x.Consolidacion != Modelos.Consolidacion.Desconocido || x.Consolidacion != Modelos.Consolidacion.Ninguna || x.Consolidacion != Modelos.Consolidacion.Omitir)
                    && (salida ? x.Salida : (!x.Salida && x.Entrada))).ToList();
                // Declared once per group and reused; every case that leaves ejecucion true
                // assigns it before CrearParametroGlobal reads it.
                dynamic valorAgrupacionGlobal = 0;

                foreach (ParametrosReglas parametroConsolidar in parametrosConsolidar)
                {
                    bool ejecucion = true;
                    // Values of this identifier across all rows; a row without the key adds
                    // nothing. The first row has the key, so the list is never empty, which Max,
                    // Min and Average need.
                    List<object> columna = listaFilas.SelectMany(x => x as IDictionary<string, dynamic>).Where(y => y.Key == parametroConsolidar.Identificador).Select(i => i.Value).ToList();

                    switch (parametroConsolidar.Consolidacion)
                    {
                        case Modelos.Consolidacion.Conteo:
                            // Conteo counts rows, not non-null values, and yields an int.
                            valorAgrupacionGlobal = listaFilas?.Count;
                            break;

                        case Modelos.Consolidacion.Maximo:
                            // Each value is parsed from its string form with double.Parse in the
                            // current culture, and null counts as 0; non-numeric text throws
                            // FormatException. Example: 100, null and 250.5 give Maximo 250.5,
                            // Minimo 0, Suma 350.5 and Promedio 116.83.
                            valorAgrupacionGlobal = columna.Max(x => double.Parse(x?.ToString() ?? "0"));
                            break;

                        case Modelos.Consolidacion.Minimo:
                            valorAgrupacionGlobal = columna.Min(x => double.Parse(x?.ToString() ?? "0"));
                            break;

                        case Modelos.Consolidacion.Suma:
                            valorAgrupacionGlobal = columna.Sum(x => double.Parse(x?.ToString() ?? "0"));
                            break;

                        case Modelos.Consolidacion.Promedio:
                            valorAgrupacionGlobal = columna.Average(x => double.Parse(x?.ToString() ?? "0"));
                            break;

                        default:
                            // Any other consolidation, such as AgruparPor or Omitir, creates no
                            // global.
                            ejecucion = false;
                            break;
                    }

                    //Creamos la variable global si esta entre las que se definieron para la tarea
                    if (ejecucion)
                    {
                        // Each consolidation becomes one global named after the parameter, so two
                        // groups with a parameter of the same identifier overwrite each other's
                        // result.
                        CrearParametroGlobal(valorAgrupacionGlobal, parametroConsolidar.Identificador);
                    }
                }

                // Definitions of this task that send this group's fields to another group, with
                // consolidation above Ninguna and the same pass filter. This is a tracked query,
                // so rows that share a destination point to the same navigation instance.
                List<DefinicionParametro> parametrosDestino = _valvitoDbContext.DefinicionParametro
                   .Where(x => x.DefinicionTareaId == Tareaid && (salida ? x.Salida : (!x.Salida && x.Entrada))
                   && x.DefinicionAgrupacionIdDestino != null && x.DefinicionAgrupacionId == grupo.Key.DefinicionAgrupacionId && x.ConsolidacionTipoId > (int)Modelos.Consolidacion.Ninguna)
                   .Include(w => w.DefinicionAgrupacion)
                   .Include(z => z.DefinicionAgrupacionIdDestinoNavigation)
                   .ToList();

                // Distinct compares the navigation objects by reference, and the tracked query
                // resolves each destination group id to one instance, so each destination is
                // rebuilt once.
                List<DefinicionAgrupacion> gruposDestinos = parametrosDestino.Where(p => p.DefinicionAgrupacionIdDestino != null).Select(x => x.DefinicionAgrupacionIdDestinoNavigation).Distinct().ToList();

                foreach (DefinicionAgrupacion grupoDestino in gruposDestinos)
                {
                    //Crear una nueva tabla con nuevos temporales
                    string connectionString = _configuration.GetConnectionString("DefaultConnection");

                    using SqlConnection conn = new(connectionString);
                    // Column descriptors for this destination, ordered by Posicion. That order
                    // fixes the columns of the DataTable, the temporary table and the SELECT.
                    List<ParametrosReglas> parametrosGrupo = new List<ParametrosReglas>();
                    foreach (DefinicionParametro item in parametrosDestino.Where(x => x.DefinicionAgrupacionIdDestino == grupoDestino.DefinicionAgrupacionId).OrderBy(y => y.Posicion).ToList())
                    {
                        ParametrosReglas registro = new ParametrosReglas
                        {
                            Identificador = item.Identificador,
                            Tipo = (Modelos.Tipo)item.TipoId,
                            Consolidacion = (Modelos.Consolidacion)item.ConsolidacionTipoId
                        };

                        parametrosGrupo.Add(registro);
                    }
                    // The DataTable and the CREATE TABLE come from the same columns in the same
                    // order. SqlBulkCopy needs this, because without column mappings it copies by
                    // ordinal.
                    DataTable dt = CreaDataTable(parametrosGrupo, listaFilas);
                    string q = CreaTabla(parametrosGrupo, dt);
                    // #datosAgrupar is a session temporary table, so the CREATE, the bulk copy and
                    // the SELECT must all run on this one open connection.
                    conn.Open();

                    SqlCommand command = new(q, conn);

                    _ = command.ExecuteNonQuery();

                    using (SqlBulkCopy bulkCopy = new(conn))
                    {
                        bulkCopy.DestinationTableName = "#datosAgrupar";
                        bulkCopy.WriteToServer(dt);
                    }

                    q = CrearConsulta(parametrosGrupo);
                    command = new SqlCommand(q, conn);
                    using SqlDataAdapter da = new(command);
                    DataTable table = new();
                    DataSet ds = new DataSet();
                    _ = da.Fill(ds);
                    da.Dispose();
                    // The last result set returned by the grouped SELECT is taken as the new rows.
                    table = ds.Tables[ds.Tables.Count - 1];
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }

                    // The query output replaces the destination group's rows, or adds the group if
                    // it is not present.
                    CrearParametroGrupal(table, grupoDestino.Identificador);
                }
            }
        }

        /// <summary>
        /// Same flow as AgruparGrupal, over all individual rows as one set. Consolidations become
        /// globals, and destination definitions scoped Individual rebuild their groups from every
        /// individual row. Unlike the group version, the candidate filter itself excludes
        /// Desconocido, Ninguna and Omitir.
        /// </summary>
        private void AgruparIndividual(List<ListaParametrosReglas> parametrosIndividuales, bool salida)
        {
            // With no individual rows there is nothing to consolidate or send on, and First below
            // would throw.
            if (parametrosIndividuales.Count == 0)
            {
                return;
            }
            //Convierto la lista de parametrosSalida en una lista dynamic
            List<dynamic> listaFilasIndividual = new List<dynamic>();
            ConsolidarIndividual(parametrosIndividuales, listaFilasIndividual);

            // As in the group version, only the first row's parameters decide what is
            // consolidated.
            ListaParametrosReglas first = parametrosIndividuales.First();

            //Obtengo la lista de parámetros del grupo consolidacion != x
            List<ParametrosReglas> parametrosConsolidar = new List<ParametrosReglas>();
            parametrosConsolidar = first.Where(x => x.PasoActual && string.IsNullOrEmpty(x.DefinicionAgrupacionDestino)
                && x.Consolidacion != Modelos.Consolidacion.Desconocido && x.Consolidacion != Modelos.Consolidacion.Ninguna && x.Consolidacion != Modelos.Consolidacion.Omitir
                && (salida ? x.Salida : (!x.Salida && x.Entrada))).ToList();
            dynamic valorAgrupacionGlobal = 0;
            foreach (ParametrosReglas parametroConsolidar in parametrosConsolidar)
            {
                bool ejecucion = true;
                // Rows without this identifier add nothing. The first row has it, so the list is
                // never empty.
                List<object> columna = listaFilasIndividual.SelectMany(x => x as IDictionary<string, dynamic>).Where(y => y.Key == parametroConsolidar.Identificador).Select(i => i.Value).ToList();

                //Dada la consolidación que tiene configurada el parametro se realiza la consolidación
                switch (parametroConsolidar.Consolidacion)
                {
                    case Modelos.Consolidacion.Conteo:
                        // Number of individual rows, as an int.
                        valorAgrupacionGlobal = listaFilasIndividual?.Count;
                        break;

                    case Modelos.Consolidacion.Maximo:
                        valorAgrupacionGlobal = columna.Max(x => double.Parse(x?.ToString() ?? "0"));
                        break;

                    case Modelos.Consolidacion.Minimo:
                        valorAgrupacionGlobal = columna.Min(x => double.Parse(x?.ToString() ?? "0"));
                        break;

                    case Modelos.Consolidacion.Suma:
                        valorAgrupacionGlobal = columna.Sum(x => double.Parse(x?.ToString() ?? "0"));
                        break;

                    case Modelos.Consolidacion.Promedio:
                        valorAgrupacionGlobal = columna.Average(x => double.Parse(x?.ToString() ?? "0"));
                        break;

                    default:
                        ejecucion = false;
                        break;
                }

                //Creamos la variable global si esta entre las que se definieron para la tarea
                if (ejecucion)
                {
                    // Stored as a global under the parameter's identifier; an earlier value is
                    // overwritten.
                    CrearParametroGlobal(valorAgrupacionGlobal, parametroConsolidar.Identificador);
                }
            }

            // For task 28, on the exit pass only, the first row's Placa entry gets the destination
            // group set below. Only that first row changes. Because the candidate filter reads the
            // first row and requires an empty destination, Placa is left out of consolidation from
            // then on. The destination query below still comes from the database.
            if (Tareaid == 28 && salida)
            {
                ParametrosReglas? parametro = first.Where(x => x.Identificador == "Placa").FirstOrDefault();
                if (parametro != null)
                {
                    parametro.Salida = true;
                    parametro.DefinicionAgrupacionDestino = "AgrupacionRC";
                    parametro.DefinicionAgrupacionIdDestino = 2;
                }
            }

            // Definitions for this task that send individual values to a destination group.
            // Desconocido and Ninguna consolidations are left out, and the entry/exit
            // filter matches the pass in the same way as parametrosConsolidar.
            List<DefinicionParametro> parametrosDestino = _valvitoDbContext.DefinicionParametro
                   .Where(x => x.DefinicionTareaId == Tareaid && (salida ? x.Salida : (!x.Salida && x.Entrada))
                   && x.DefinicionAgrupacionIdDestino != null && x.AlcanceTipoId == (int)TipoAlcance.Individual && x.ConsolidacionTipoId > (int)Modelos.Consolidacion.Ninguna)
                   .Include(w => w.DefinicionAgrupacion)
                   .Include(z => z.DefinicionAgrupacionIdDestinoNavigation)
                   .ToList();

            // One rebuild per distinct destination group, deduplicated by navigation instance as
            // in AgruparGrupal.
            List<DefinicionAgrupacion> gruposDestinos = parametrosDestino.Where(p => p.DefinicionAgrupacionIdDestino != null).Select(x => x.DefinicionAgrupacionIdDestinoNavigation).Distinct().ToList();

            foreach (DefinicionAgrupacion grupoDestino in gruposDestinos)
            {
                //Crear una nueva tabla con nuevos temporales
                string connectionString = _configuration.GetConnectionString("DefaultConnection");

                using SqlConnection conn = new(connectionString);
                // Columns ordered by Posicion, which also fixes the order of the temporary table
                // and of the SELECT.
                List<ParametrosReglas> parametrosGrupo = new List<ParametrosReglas>();
                foreach (DefinicionParametro item in parametrosDestino.Where(x => x.DefinicionAgrupacionIdDestino == grupoDestino.DefinicionAgrupacionId).OrderBy(y => y.Posicion).ToList())
                {
                    ParametrosReglas registro = new ParametrosReglas
                    {
                        Identificador = item.Identificador,
                        Tipo = (Modelos.Tipo)item.TipoId,
                        Consolidacion = (Modelos.Consolidacion)item.ConsolidacionTipoId
                    };

                    parametrosGrupo.Add(registro);
                }
                // CreaDataTable, CreaTabla and CrearConsulta all return null for an empty column
                // list. Here the list has at least one column because grupoDestino came from
                // parametrosDestino.
                DataTable dt = CreaDataTable(parametrosGrupo, listaFilasIndividual);
                string q = CreaTabla(parametrosGrupo, dt);
                // Create, bulk copy and select share this connection because #datosAgrupar exists
                // only in its session.
                conn.Open();

                SqlCommand command = new(q, conn);

                _ = command.ExecuteNonQuery();

                // Columns are copied by position into #datosAgrupar; the positions match because
                // CreaTabla builds the table from this DataTable.
                using (SqlBulkCopy bulkCopy = new(conn))
                {
                    bulkCopy.DestinationTableName = "#datosAgrupar";
                    bulkCopy.WriteToServer(dt);
                }

                q = CrearConsulta(parametrosGrupo);
                command = new SqlCommand(q, conn);
                using SqlDataAdapter da = new(command);
                DataTable table = new();
                DataSet ds = new DataSet();
                _ = da.Fill(ds);
                da.Dispose();
                // The grouped SELECT's result is read from the last table of the DataSet.
                table = ds.Tables[ds.Tables.Count - 1];
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }

                // The destination group's rows are replaced with the grouped output, keyed by its
                // identifier.
                CrearParametroGrupal(table, grupoDestino.Identificador);
            }
        }

        /// <summary>
        /// Turns the grouped result into parameter rows. Each cell is checked against a group-scope
        /// definition of this task and group identifier. When none is found, the cell keeps the type
        /// inferred from its value and is not PasoActual, so it is never consolidated again. This
        /// runs one database query per cell, so the cost grows with rows times columns.
        /// </summary>
        private void CrearParametroGrupal(DataTable tablaDatos, string grupo)
        {
            // Column names of the grouped result. They equal the parameter identifiers, because
            // CrearConsulta gives each aggregate an alias with its own name.
            List<string> nombres = tablaDatos.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToList();

            ListaParametrosReglas lista = new ListaParametrosReglas();
            List<ListaParametrosReglas> grupos = new List<ListaParametrosReglas>();
            foreach (DataRow fila in tablaDatos.Rows)
            {
                lista = new ListaParametrosReglas();
                foreach (string Column in nombres)
                {
                    ParametrosReglas itemNombre = new ParametrosReglas();
                    // Matches the group-scope definition through the group's Identificador on the
                    // navigation, not by id.
                    DefinicionParametro? parametroAux = _valvitoDbContext.DefinicionParametro.Where(x => x.Identificador == Column && x.DefinicionTareaId == Tareaid && x.AlcanceTipoId == (int)TipoAlcance.Grupal && x.DefinicionAgrupacion.Identificador == grupo).Include(y => y.DefinicionAgrupacion).Include(z => z.DefinicionAgrupacionIdDestinoNavigation).FirstOrDefault();
                    // SQL NULLs arrive as DBNull.Value, which the type checks below classify as
                    // Desconocido unless a definition sets the type.
                    itemNombre.Valor = fila[Column];
                    itemNombre.Actualizado = true;
                    itemNombre.Identificador = Column;
                    // Without a definition, both flags are false.
                    itemNombre.Entrada = parametroAux?.Entrada ?? false;
                    itemNombre.Salida = parametroAux?.Salida ?? false;

                    if (fila[Column] is double)
                    {
                        itemNombre.Tipo = Modelos.Tipo.Numerico;
                    }
                    else if (fila[Column] is int)
                    {
                        itemNombre.Tipo = Modelos.Tipo.Numerico;
                    }
                    else if (fila[Column] is DateTime)
                    {
                        itemNombre.Tipo = Modelos.Tipo.Fecha;
                    }
                    else if (fila[Column] is bool)
                    {
                        itemNombre.Tipo = Modelos.Tipo.Booleano;
                    }
                    else if (fila[Column] is string)
                    {
                        itemNombre.Tipo = Modelos.Tipo.Texto;
                    }
                    else
                    {
                        itemNombre.Tipo = Modelos.Tipo.Desconocido;
                    }

                    //Familiarizamos los temporales con los atributos de definiciónParametro
                    if (parametroAux != null)
                    {
                        itemNombre.PasoActual = true;
                        itemNombre.Consolidacion = (Modelos.Consolidacion)parametroAux.ConsolidacionTipoId;
                        itemNombre.Tipo = (Modelos.Tipo)parametroAux.TipoId;
                        if (parametroAux.DefinicionAgrupacion != null)
                        {
                            itemNombre.DefinicionAgrupacion = parametroAux.DefinicionAgrupacion.Identificador;
                            itemNombre.DefinicionAgrupacionId = parametroAux.DefinicionAgrupacion.DefinicionAgrupacionId;
                        }
                        if (parametroAux.DefinicionAgrupacionIdDestino.HasValue)
                        {
                            DefinicionAgrupacion? agrupacionDestino = _valvitoDbContext.DefinicionAgrupacion.Where(x => x.DefinicionAgrupacionId == parametroAux.DefinicionAgrupacionIdDestino).FirstOrDefault();
                            if (agrupacionDestino != null)
                            {
                                itemNombre.DefinicionAgrupacionDestino = agrupacionDestino.Identificador;
                                itemNombre.DefinicionAgrupacionIdDestino = agrupacionDestino.DefinicionAgrupacionId;
                            }
                        }
                    }

                    lista.Add(itemNombre);
                }
                grupos.Add(lista);
            }

            // The whole row list is replaced, not merged. The break right after the assignment
            // ends the enumeration, so the dictionary is not iterated again after it changes.
            bool encontrado = false;
            foreach (KeyValuePair<GrupoInfo, List<ListaParametrosReglas>> keyValue in ListaVariablesCotizador.ParametrosGrupales)
            {
                // The group is matched by Identificador, as in the query above.
                if (keyValue.Key.Identificador == grupo)
                {
                    encontrado = true;
                    ListaVariablesCotizador.ParametrosGrupales[keyValue.Key] = grupos;
                    break;
                }
            }
            if (!encontrado)
            {
                // A group not yet in the dictionary is added with the database id and name, or
                // with id 0 and a null name when no DefinicionAgrupacion has this identifier.
                DefinicionAgrupacion? agrupacionAux = _valvitoDbContext.DefinicionAgrupacion.Where(x => x.Identificador == grupo).FirstOrDefault();
                GrupoInfo nuevoGrupo = new GrupoInfo(agrupacionAux?.DefinicionAgrupacionId ?? 0, grupo, agrupacionAux?.Nombre);
                ListaVariablesCotizador.ParametrosGrupales.Add(nuevoGrupo, grupos);
            }
        }

        /// <summary>
        /// Wraps a name in SQL Server brackets and doubles any ] inside it: "Prima]X" becomes
        /// "[Prima]]X]", and null becomes "[]". All column names in the generated SQL pass through
        /// here.
        /// </summary>
        private static string DelimitarIdentificador(string nombre)
        {
            return "[" + (nombre ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Columns with consolidation Ninguna or AgruparPor are both selected and grouped by, and the
        /// other columns are aggregated under their own name. For example, Placa (Ninguno) and Prima
        /// (Suma) give SELECT [Placa], SUM([Prima]) AS [Prima] FROM #datosAgrupar GROUP BY [Placa].
        /// With no Ninguno column there is no GROUP BY and the result is one row.
        /// </summary>
        private static string CrearConsulta(List<ParametrosReglas> parametrosGrupo)
        {
            // An empty or null column list returns null instead of a query.
            if (parametrosGrupo == null || parametrosGrupo.Count == 0)
            {
                return null;
            }

            string query = "";
            string sep = "";
            string columnas = "";
            string agregado = "";
            string grupos = "";
            foreach (ParametrosReglas par in parametrosGrupo)
            {
                string columna = DelimitarIdentificador(par.Identificador);
                switch (par.Consolidacion)
                {
                    case Modelos.Consolidacion.Ninguna:
                    case Modelos.Consolidacion.AgruparPor:
                        agregado = columna;
                        // Grouping columns are joined with commas after a leading space: Placa,
                        // then Ramo, gives " [Placa], [Ramo]".
                        grupos += string.Format("{0} {1}", grupos == "" ? "" : ",", agregado);
                        break;

                    case Modelos.Consolidacion.Conteo:
                        agregado = "COUNT(" + columna + ") AS " + columna;
                        break;

                    case Modelos.Consolidacion.Maximo:
                        agregado = "MAX(" + columna + ") AS " + columna;
                        break;

                    case Modelos.Consolidacion.Minimo:
                        agregado = "MIN(" + columna + ") AS " + columna;
                        break;

                    case Modelos.Consolidacion.Suma:
                        agregado = "SUM(" + columna + ") AS " + columna;
                        break;

                    case Modelos.Consolidacion.Promedio:
                        agregado = "AVG(" + columna + ") AS " + columna;
                        break;
                }

                // sep is empty only for the first column, so Placa and then a summed Prima give "
                // [Placa], SUM([Prima]) AS [Prima]".
                columnas += string.Format("{0} {1}", sep, agregado);
                sep = ",";
            }

            if (grupos != "")
            {
                grupos = "GROUP BY " + grupos;
            }

            // The table name is fixed and must match CreaTabla and the bulk copy destination.
            query = string.Format("SELECT {0} FROM #datosAgrupar {1}", columnas, grupos);

            return query;
        }

        /// <summary>
        /// Builds one batch that drops and recreates #datosAgrupar with a column per DataTable
        /// column, in the same order and with bracketed names. The SQL types cover every CLR type
        /// ObtenerTipo returns, plus Int16 and Int32. Example: Placa as string and Prima as double
        /// give CREATE TABLE #datosAgrupar( [Placa] varchar(max) , [Prima] float ).
        /// </summary>
        private static string CreaTabla(List<ParametrosReglas> parametrosGrupo, DataTable tablaDatos)
        {
            if (parametrosGrupo == null || parametrosGrupo.Count == 0)
            {
                return null;
            }

            // Dropping first means a #datosAgrupar already present in the session does not make
            // the CREATE fail.
            string q = @"DROP TABLE IF EXISTS #datosAgrupar
                CREATE TABLE #datosAgrupar(";

            string columnas = "";
            string sep = "";
            string tipo = "";
            foreach (DataColumn par in tablaDatos.Columns)
            {
                switch (par.DataType.FullName)
                {
                    case "System.String":
                        tipo = "varchar(max)";
                        break;

                    case "System.Int16":
                    case "System.Int32":
                        tipo = "int";
                        break;

                    case "System.DateTime":
                        tipo = "datetime";
                        break;

                    case "System.Boolean":
                        tipo = "bit";
                        break;

                    case "System.Double":
                        tipo = "float";
                        break;
                }
                columnas += string.Format("{0} {1} {2} ", sep, DelimitarIdentificador(par.ColumnName), tipo);
                sep = ",";
            }
            q = q + columnas + ")";

            return q;
        }

        /// <summary>
        /// Builds an in-memory table with one typed column per descriptor and one row per expando.
        /// Every expando must hold every descriptor identifier, because the dictionary indexer
        /// throws KeyNotFoundException for a missing key. Null values are stored as DBNull, and
        /// each value is converted to its column type on assignment.
        /// </summary>
        private static DataTable CreaDataTable(List<ParametrosReglas> parametrosGrupo, List<dynamic> listaValores)
        {
            if (parametrosGrupo == null || parametrosGrupo.Count == 0)
            {
                return null;
            }
            DataTable tablaDatos = new DataTable();
            foreach (ParametrosReglas col in parametrosGrupo)
            {
                tablaDatos.Columns.Add(new DataColumn(col.Identificador, ObtenerTipo(col)));
            }
            foreach (var valorItem in listaValores)
            {
                DataRow fila = tablaDatos.NewRow();
                IDictionary<string, dynamic> dict = valorItem as IDictionary<string, dynamic>;

                foreach (var par in parametrosGrupo)
                {
                   fila[par.Identificador] = dict[par.Identificador] ?? DBNull.Value;                    
                }
                tablaDatos.Rows.Add(fila);
            }
            return tablaDatos;
        }

        /// <summary>
        /// Chooses the column's CLR type from Tipo first, with Numerico and Moneda both mapping to
        /// double. Otherwise it checks Valor for double, DateTime or bool and falls back to string;
        /// for example, Tipo Desconocido with an int Valor of 5 gives a string column.
        /// </summary>
        private static Type ObtenerTipo(ParametrosReglas item)
        {
            // Primero usar lo que diga el POCO
            switch (item.Tipo)
            {
                case Modelos.Tipo.Booleano: return typeof(bool);
                case Modelos.Tipo.Fecha: return typeof(DateTime);
                case Modelos.Tipo.Numerico:
                case Modelos.Tipo.Moneda: return typeof(double);
                case Modelos.Tipo.Texto: return typeof(string);
            }

            if (item.Valor is double) return typeof(double);
            if (item.Valor is DateTime) return typeof(DateTime);
            if (item.Valor is bool) return typeof(bool);

            return typeof(string);
        }

        /// <summary>
        /// Writes a consolidated value into the global list. The first entry with the identifier is
        /// overwritten; otherwise a new entry is added with Entrada and Salida false and a type
        /// inferred from the value, as in ActualizarSalida. Conteo gives an int and the other
        /// aggregates a double, so both become Numerico. The instance expando is not touched;
        /// ConsolidarGlobal copies the value in before the next function rule.
        /// </summary>
        private void CrearParametroGlobal(dynamic valorAgrupacionGlobal, string identificador)
        {
            if (ListaVariablesCotizador.ParametrosGlobales.Exists(x => x.Identificador == identificador))
            {
                ParametrosReglas itemAux = ListaVariablesCotizador.ParametrosGlobales.Where(x => x.Identificador == identificador).First();
                itemAux.Valor = valorAgrupacionGlobal;
                itemAux.Actualizado = true;
            }
            else
            {
                ParametrosReglas parametroGrupo = new ParametrosReglas
                {
                    Valor = valorAgrupacionGlobal,
                    Actualizado = true,
                    Identificador = identificador,
                    Entrada = false,
                    Salida = false
                };

                //Actualizar el tipo basado en el valor retornado
                if (valorAgrupacionGlobal is double)
                {
                    parametroGrupo.Tipo = Modelos.Tipo.Numerico;
                }
                else if (valorAgrupacionGlobal is int)
                {
                    parametroGrupo.Tipo = Modelos.Tipo.Numerico;
                }
                else if (valorAgrupacionGlobal is DateTime)
                {
                    parametroGrupo.Tipo = Modelos.Tipo.Fecha;
                }
                else if (valorAgrupacionGlobal is bool)
                {
                    parametroGrupo.Tipo = Modelos.Tipo.Booleano;
                }
                else if (valorAgrupacionGlobal is string)
                {
                    parametroGrupo.Tipo = Modelos.Tipo.Texto;
                }
                else
                {
                    parametroGrupo.Tipo = Modelos.Tipo.Desconocido;
                }

                ListaVariablesCotizador.ParametrosGlobales.Add(parametroGrupo);
            }
        }

        private static dynamic Suma(List<dynamic> listaVariable, string Identificador)
        {
            dynamic Total = 0;
            for (int y = 0; y < listaVariable.Count; y++)
            {
                var fila = listaVariable[y] as IDictionary<string, dynamic>;
                dynamic valorCampo = fila[Identificador];

                double valorTotal = Convert.ToDouble(Total);
                double valorActual = Convert.ToDouble(valorCampo);

                Total = valorTotal + valorActual;
            }
            return Total;
        }

        private static dynamic Minimo(List<dynamic> listaVariable, string Identificador)
        {
            dynamic Minimo = 0;
            for (int z = 0; z < listaVariable.Count; z++)
            {
                var fila = listaVariable[z] as IDictionary<string, dynamic>;
                dynamic valorCampo = fila[Identificador];

                if (z == 0)
                {
                    Minimo = fila[Identificador];
                }

                double valorMinimo = Convert.ToDouble(Minimo);
                double valorActual = Convert.ToDouble(valorCampo);

                if (valorMinimo > valorActual)
                {
                    Minimo = valorCampo;
                }
            }
            return Minimo;
        }

        private static dynamic Maximo(List<dynamic> listaVariable, string Identificador)
        {
            dynamic Maximo = 0;
            for (int z = 0; z < listaVariable.Count; z++)
            {
                var fila = listaVariable[z] as IDictionary<string, dynamic>;
                dynamic valorCampo = fila[Identificador];

                if (z == 0)
                {
                    Maximo = fila[Identificador];
                }

                double valorMaximo = Convert.ToDouble(Maximo);
                double valorActual = Convert.ToDouble(valorCampo);

                if (valorMaximo < valorActual)
                {
                    Maximo = valorCampo;
                }
            }
            return Maximo;
        }
    }
}
