/*
 * Runs a compiled rule as a stack machine: each instruction pushes, pops or combines values, and
 * If and Jump move the program counter by a relative offset. Names resolve first against the
 * output dictionary of values the rule assigned, then against the registered ExpandoObjects in
 * registration order. InstructionList must be set before Run, and the parameter lists before any
 * rule that calls an aggregate function. Run returns a one-element list whose dictionary holds the
 * assigned names and, when a Return executes, the returned value under "value".
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using Compiler;
using Microsoft.Extensions.Logging;
using Modelos;

namespace CompilerCore
{
    /// <summary>
    /// Máquina de pila que ejecuta las instrucciones de una regla compilada. Un nombre se busca
    /// primero entre los asignados por la regla y después en los objetos registrados, en el orden
    /// en que se registraron (la fila antes que los globales).
    /// </summary>
    public class RuleRunner
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Searched in insertion order, so an object registered earlier hides the same name in a
        /// later one.
        /// </summary>
        private readonly List<IDictionary<string, object>> registrados = new List<IDictionary<string, object>>();

        public RuleRunner(ILogger logger)
        {
            _logger = logger;
        }

        public List<Instruction> InstructionList { get; set; }
        public Dictionary<GrupoInfo, List<ListaParametrosReglas>> ParametrosGrupales { get; set; }
        public List<ListaParametrosReglas> ParametrosIndividuales { get; set; }

        public void RegisterVariable(ExpandoObject variables)
        {
            registrados.Add(variables);
        }

        /// <summary>
        /// Devuelve un solo elemento: el diccionario de los nombres que asignó la regla, más
        /// "value" con el valor que retornó.
        /// </summary>
        public List<dynamic> Run()
        {
            // Holds only what the rule assigns, never the registered inputs; a name assigned here
            // hides any registered name.
            IDictionary<string, object> salida = new ExpandoObject();
            var pila = new Stack<object>();
            int pc = 0;
            while (pc < InstructionList.Count)
            {
                Instruction ins = InstructionList[pc];
                string nombre = ins.Item as string;
                // Offsets are relative: the default 1 moves to the next instruction, and If or
                // Jump use their Item instead.
                int salto = 1;
                switch (ins.Code)
                {
                    case EInstruction.Push:
                        pila.Push(ins.Item);
                        break;
                    case EInstruction.PushVar:
                        // A name found with a null value throws here just as an undefined one
                        // does; a null in the output also stops the search before the registered
                        // objects.
                        object variable = Buscar(salida, nombre) ?? throw new InvalidOperationException($"La variable '{nombre}' no está definida.");
                        pila.Push(ins.Property == null ? variable : LeerPropiedad(variable, ins.Property));
                        break;
                    case EInstruction.PopVar:
                        // Los parámetros del encabezado nombran variables que dan los objetos
                        // registrados; la pila empieza vacía, así que no hay nada que sacar.
                        break;
                    case EInstruction.Assign:
                        if (ins.Property == null)
                        {
                            salida[nombre] = pila.Pop();
                        }
                        else
                        {
                            // Assigning to a property of an unknown name creates an ExpandoObject;
                            // the updated object is stored in the output, so a modified registered
                            // object appears there too.
                            object destino = Buscar(salida, nombre) ?? new ExpandoObject();
                            EscribirPropiedad(destino, ins.Property, pila.Pop());
                            salida[nombre] = destino;
                        }
                        break;
                    case EInstruction.Minus:
                        object operando = pila.Pop();
                        // An int stays int; any other operand becomes double, so a float 2.5 gives
                        // the double -2.5.
                        pila.Push(operando is int entero ? (object)-entero : -Numero(operando));
                        break;
                    case EInstruction.Not:
                        pila.Push(!Convert.ToBoolean(pila.Pop()));
                        break;
                    case EInstruction.If:
                        if (!Convert.ToBoolean(pila.Pop()))
                            salto = (int)ins.Item;
                        break;
                    case EInstruction.Jump:
                        salto = (int)ins.Item;
                        break;
                    case EInstruction.Function:
                        // The argument count sits on top of the stack; the arguments are popped
                        // after it, so argumentos[0] is the one pushed last.
                        var argumentos = new object[(int)pila.Pop()];
                        for (int i = 0; i < argumentos.Length; i++)
                            argumentos[i] = pila.Pop();
                        pila.Push(Llamar(nombre, argumentos));
                        break;
                    case EInstruction.Return:
                        salida["value"] = pila.Pop();
                        _logger?.LogDebug("Regla ejecutada, valor {Valor}", salida["value"]);
                        return new List<dynamic> { salida };
                    default:
                        object derecho = pila.Pop();
                        pila.Push(Operar(ins.Code, pila.Pop(), derecho));
                        break;
                }
                pc += salto;
            }
            // Reached only when no Return executes; the output then has no "value" key.
            return new List<dynamic> { salida };
        }

        private object Buscar(IDictionary<string, object> salida, string nombre)
        {
            if (salida.TryGetValue(nombre, out object valor))
                return valor;
            foreach (var variables in registrados)
            {
                if (variables.TryGetValue(nombre, out valor))
                    return valor;
            }
            return null;
        }

        private static object LeerPropiedad(object objeto, string propiedad)
        {
            if (objeto is IDictionary<string, object> diccionario)
                return diccionario.TryGetValue(propiedad, out object valor) ? valor : null;
            return objeto.GetType().GetProperty(propiedad)?.GetValue(objeto);
        }

        private static void EscribirPropiedad(object objeto, string propiedad, object valor)
        {
            if (objeto is IDictionary<string, object> diccionario)
                diccionario[propiedad] = valor;
            else
                objeto.GetType().GetProperty(propiedad).SetValue(objeto, valor);
        }

        private static bool EsNumero(object valor)
        {
            return valor is int || valor is long || valor is short || valor is byte || valor is float || valor is double || valor is decimal;
        }

        // Un float (literal con decimales) pasa por decimal para que 0.1 siga siendo 0.1 en double.
        private static double Numero(object valor)
        {
            return valor is float real ? (double)(decimal)real : Convert.ToDouble(valor, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Aritmética, comparaciones y lógica. Enteros con enteros dan int salvo en la división; lo
        /// demás numérico da double. + con un texto concatena.
        /// </summary>
        private static object Operar(EInstruction codigo, object a, object b)
        {
            switch (codigo)
            {
                case EInstruction.And:
                    // Both sides are already on the stack, so And and OR never short-circuit.
                    return Convert.ToBoolean(a) & Convert.ToBoolean(b);
                case EInstruction.OR:
                    return Convert.ToBoolean(a) | Convert.ToBoolean(b);
                case EInstruction.Add when a is string || b is string:
                    // Either side being text concatenates, so 'a' + 1 gives "a1" and 1 + 'a' gives
                    // "1a".
                    return string.Concat(a, b);
                case EInstruction.Add:
                case EInstruction.Substract:
                case EInstruction.Multiply:
                case EInstruction.Divide:
                    // Two ints keep int for +, - and *; division always goes through double, so 7
                    // / 2 gives 3.5, and 7 + 2.0 gives 9.0.
                    if (a is int x && b is int y && codigo != EInstruction.Divide)
                        return codigo == EInstruction.Add ? x + y : codigo == EInstruction.Substract ? x - y : x * y;
                    double d1 = Numero(a), d2 = Numero(b);
                    return codigo == EInstruction.Add ? d1 + d2 : codigo == EInstruction.Substract ? d1 - d2 : codigo == EInstruction.Multiply ? d1 * d2 : d1 / d2;
            }
            // Numbers of any type compare by value, so 1 == 1.0 is true; other equality uses
            // Equals, so '1' == 1 is false, and other orderings use the invariant comparer.
            int orden = EsNumero(a) && EsNumero(b) ? Numero(a).CompareTo(Numero(b))
                : codigo == EInstruction.EQ || codigo == EInstruction.NE ? (Equals(a, b) ? 0 : 1)
                : System.Collections.Comparer.DefaultInvariant.Compare(a, b);
            switch (codigo)
            {
                case EInstruction.EQ: return orden == 0;
                case EInstruction.NE: return orden != 0;
                case EInstruction.LT: return orden < 0;
                case EInstruction.LE: return orden <= 0;
                case EInstruction.GT: return orden > 0;
                case EInstruction.GE: return orden >= 0;
            }
            throw new InvalidOperationException($"Instrucción desconocida {codigo}.");
        }

        /// <summary>
        /// Las funciones de las reglas agregan una variable sobre las filas que recibe el runner:
        /// Sumar('variable'), Maximo('variable'), Minimo('variable') y Contar() recorren
        /// ParametrosIndividuales; con un último argumento 'grupo' recorren las filas del grupo de
        /// ParametrosGrupales con ese Identificador (ninguna si no está).
        /// </summary>
        private object Llamar(string funcion, object[] argumentos)
        {
            string nombre = funcion.ToLowerInvariant();
            // Contar takes no variable name, so its optional group name is argument 0; the others
            // take the variable in argument 0 and the group in argument 1.
            int posGrupo = nombre == "contar" ? 0 : 1;
            if (!new[] { "sumar", "maximo", "minimo", "contar" }.Contains(nombre) || argumentos.Length < posGrupo || argumentos.Length > posGrupo + 1)
                throw new InvalidOperationException($"La función '{funcion}' no existe o no recibe {argumentos.Length} argumentos.");
            // With no group argument the individual rows are used; a group name that matches no
            // Identificador gives an empty list.
            List<ListaParametrosReglas> filas = argumentos.Length == posGrupo ? ParametrosIndividuales
                : ParametrosGrupales.FirstOrDefault(g => g.Key.Identificador == argumentos[posGrupo] as string).Value ?? new List<ListaParametrosReglas>();
            if (nombre == "contar")
                return filas.Count;
            // Each row gives its last parameter whose Identificador equals the variable name; rows
            // lacking it or holding null or DBNull are skipped. Values 3, null and 5 give Sumar 8,
            // Maximo 5 and Minimo 3.
            List<double> valores = filas.Select(f => f.LastOrDefault(p => p.Identificador == argumentos[0] as string)?.Valor)
                .Where(v => v != null && v is not DBNull).Select(Numero).ToList();
            if (nombre == "sumar")
                return valores.Sum();
            // No values gives 0 for Maximo and Minimo instead of the exception Max and Min raise
            // on an empty list; Contar returns int, the others double.
            return valores.Count == 0 ? 0d : nombre == "maximo" ? valores.Max() : valores.Min();
        }
    }
}
