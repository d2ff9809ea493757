using Kernel.Helpers;
using Modelos;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System;
using System.Linq;
using NE.CLib.Data;
using System.Text.Json;
using Microsoft.Extensions.Configuration;

namespace CompilerCore
{
    /// <summary>
    /// Runs one "ProcedimientoLectura" rule: calls the named stored procedure and stores its rows
    /// as output parameter sets on ListaVariablesCotizador, as RuleRunnerMetodoLectura does with the
    /// rows of a method. The rule text has RuleMetodoLectura's shape with "procedure" in place of
    /// "class" and "method".
    /// </summary>
    public class RuleRunnerSP
    {
        public string Rule { get; set; }
        public ListaVariablesCotizador ListaVariablesCotizador { get; set; }
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNameCaseInsensitive = true };

        public void Run()
        {
            var myRule = JsonSerializer.Deserialize<RuleProcedimientoLectura>(Rule, _options);
            var configuration = KernelHelper.GetConfiguration(null, false, true);
            using var connection = new SqlConnection(configuration.GetConnectionString("DefaultConnection"));
            var command = new SqlCommand(myRule.Procedure, connection) { CommandType = CommandType.StoredProcedure };
            foreach (var param in myRule.ParamList ?? new List<RuleMetodoLecturaOutputParam>())
            {
                // As with a method, only global parameters carry a value; the others go as null.
                object valor = null;
                if (param.Scope == "global")
                {
                    valor = ListaVariablesCotizador.ParametrosGlobales.Where(x => x.Identificador == param.Parameter).First().Valor;
                }
                command.Parameters.Add(new SqlParameter() { ParameterName = "@" + param.Name, Value = valor ?? DBNull.Value });
            }
            RuleRunnerMetodoLectura.Guardar(myRule, CSql.Select(command), ListaVariablesCotizador);
        }
    }

    public class RuleProcedimientoLectura : RuleMetodoLectura
    {
        /// <summary>
        /// Schema-qualified name of the stored procedure, e.g. "producto.spLeerTarifas".
        /// </summary>
        public string Procedure { get; set; }
    }
}
