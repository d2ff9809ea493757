/*
 * Runs a read rule given as JSON. It deserializes the rule, uses reflection to find the named
 * class and public method, fills the method's arguments from the global parameters of
 * ListaVariablesCotizador, and invokes it. GetMethod resolves the type from assemblies already
 * loaded, or else from DLLs in the application folder. Guardar turns the returned rows into
 * parameter sets and writes them into the shared ListaVariablesCotizador: under a group key for
 * the grupal scope, or appended to the individual list. Rule and ListaVariablesCotizador must both
 * be set before Run.
 */
using Kernel.Helpers;
using Kernel.Helpers.Extensions;
using Modelos;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System;
using System.Linq;
using NE.CLib.Data;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using System.Runtime.Loader;

namespace CompilerCore
{
    public class RuleRunnerMetodoLectura
    {
        public string Rule { get; set; }
        public ListaVariablesCotizador ListaVariablesCotizador { get; set; }
        /// <summary>
        /// Web defaults expect camelCase names, and case-insensitive matching lets the rule JSON
        /// use any casing, including for the lowercase field and property of outputs.
        /// </summary>
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNameCaseInsensitive = true };
        
        public void Run()
        {
            // Starts empty so that, when the method is not found, Guardar still runs and receives
            // no table.
            var data = new List<dynamic>().AsEnumerable();
            //RUN
            var myRule = JsonSerializer.Deserialize<RuleMetodoLectura>(Rule, _options);
            var (method, type) = GetMethod(myRule);
            if (method != null)
            {
                object instance = null;
                if (!method.IsStatic)
                {
                    // Instance methods need an object, so the type must have a public
                    // parameterless constructor.
                    instance = Activator.CreateInstance(type);
                }
                var methodParams = method.GetParameters();
                var args = new object[methodParams.Length];
                for (var i = 0; i < methodParams.Length; i++)
                {
                    // Parameters are matched by name, ignoring case. A parameter with no rule
                    // entry, or whose scope is not global, stays null in args.
                    var paramInfo = myRule.ParamList.FirstOrDefault(p => p.Name.Equals(methodParams[i].Name, StringComparison.CurrentCultureIgnoreCase));
                    if (paramInfo != null && paramInfo.Scope == "global")
                    {
                        // First throws if no global parameter has the requested identifier.
                        args[i] = ListaVariablesCotizador.ParametrosGlobales.Where(x => x.Identificador == paramInfo.Parameter).First().Valor;
                    }
                }
                // A return value that is not an enumerable of objects becomes null, which Guardar
                // treats like an empty result.
                data = (method.Invoke(instance, args) as IEnumerable<dynamic>)?.ToList();
            }
            Guardar(myRule, data != null && data.Any() ? data.ToDataTable() : null, ListaVariablesCotizador);
        }

        /// <summary>
        /// Turns each row into an output parameter set and stores the sets by the rule's scope.
        /// RuleRunnerSP stores its procedure's rows the same way.
        /// </summary>
        internal static void Guardar(RuleMetodoLectura myRule, DataTable dataTable, ListaVariablesCotizador ListaVariablesCotizador)
        {
            var configuration = KernelHelper.GetConfiguration(null, false, true);
            var listaReglas = new List<ListaParametrosReglas>();
            if (dataTable != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    var listaParametrosReglas = new ListaParametrosReglas();
                    foreach (var output in myRule.Output)
                    {
                        // Output fields with no matching column are skipped. For example, with
                        // outputs a→X and b→Y but only column a present, each set holds a single X
                        // entry.
                        if (dataTable.Columns.Contains(output.field))
                        {
                            var pRegla = new ParametrosReglas()
                            {
                                Valor = row[output.field],
                                Actualizado = true,
                                Entrada = false,
                                Salida = true,
                                Identificador = output.property,
                            };
                            listaParametrosReglas.Add(pRegla);
                        }
                    }
                    listaReglas.Add(listaParametrosReglas);
                }
            }
            //Asignar Rules
            bool existe = false;
            using (var connection = new SqlConnection(configuration.GetConnectionString("DefaultConnection")))
            {
                // A scope other than grupal or individual leaves ListaVariablesCotizador
                // unchanged.
                switch(myRule.Scope)
                {
                    case "grupal":
                        // @id starts at 0, so an unknown collection name yields 0 rather than no
                        // row.
                        var query = @"DECLARE @id INT = 0
                        SELECT @id=dag_Id
                        FROM producto.dag_DefinicionAgrupacion
                        WHERE dag_Identificador = @nombre
                        SELECT @id";
                        var command = new SqlCommand
                        {
                            Connection = connection,
                            CommandText = query
                        };
                        command.Parameters.Add(new SqlParameter() { Value = myRule.Collection, ParameterName = "@nombre" });
                        var dagId = (int)CSql.ExecuteScalar(command);

                        // The keys are copied to a list so that assigning a value through the
                        // indexer does not disturb enumeration. An existing group with the same
                        // identifier has its sets replaced.
                        foreach (var llave in ListaVariablesCotizador.ParametrosGrupales.Keys.ToList())
                        {
                            if (llave.Identificador == myRule.Collection)
                            {
                                existe = true;
                                ListaVariablesCotizador.ParametrosGrupales[llave] = listaReglas;
                                break;
                            }
                        }
                        if (!existe)
                        {
                            var key = new GrupoInfo(dagId, myRule.Collection, myRule.Collection);
                            ListaVariablesCotizador.ParametrosGrupales.Add(key, listaReglas);
                        }
                        break;
                    case "individual":
                        // Individual sets are appended, so each run adds to whatever is already
                        // there.
                        ListaVariablesCotizador.ParametrosIndividuales.AddRange(listaReglas);
                        break;
                }
            }
        }
        private static (MethodInfo? method, Type? type) GetMethod(RuleMetodoLectura rule)
        {
            // Buscar en assemblies ya cargados primero
            Type? type = null;

            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // The lookup needs the full type name and is case-sensitive. The first loaded
                // assembly that defines the type wins.
                type = asm.GetType(rule.Class, throwOnError: false, ignoreCase: false);
                if (type != null) break;
            }

            // Si no se ha cargado -> cargar DLL del sistema
            if (type == null)
            {
                // Only the top level of the application folder is scanned, and files that fail to
                // load are ignored.
                var dlls = Directory.GetFiles(AppContext.BaseDirectory, "*.dll", SearchOption.TopDirectoryOnly);
                foreach (var dll in dlls)
                {
                    try
                    {
                        var asm = AssemblyLoadContext.Default.LoadFromAssemblyPath(dll);
                        type = asm.GetType(rule.Class, throwOnError: false, ignoreCase: false);
                        if (type != null) break;
                    }
                    catch { }
                }
            }

            if (type == null)
                return (null, null);

            // Only public methods match, and overloads that share the name make this throw
            // AmbiguousMatchException. A missing method comes back as null alongside the found
            // type, and Run then skips the call.
            var method = type.GetMethod(
                rule.Method,
                BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public
            );

            return (method, type);
        }
    }
}
