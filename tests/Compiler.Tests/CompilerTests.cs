/*
 * Compiles rule text with Compiler.Compile and runs it through a RuleRunner, which is given a row
 * ExpandoObject, a globals ExpandoObject, and individual and group parameter rows; the first
 * result comes back as a dictionary. The tests cover arithmetic, comparison and logic operators,
 * the Sumar, Maximo and Contar aggregates, if/else and empty blocks, and syntax-error reporting.
 * The last test has RuleRunnerMetodoLectura call a static method that a JSON text names, then
 * checks the rows it stores.
 */
using System.Dynamic;
using CompilerCore;
using Microsoft.Extensions.Logging.Abstractions;
using Modelos;
using Xunit;

namespace Compiler.Tests;

public class CompilerTests
{
    private static ListaParametrosReglas Fila(params (string Id, object Valor)[] valores)
    {
        var fila = new ListaParametrosReglas();
        fila.AddRange(valores.Select(v => new ParametrosReglas { Identificador = v.Id, Valor = v.Valor }));
        return fila;
    }

    /// <summary>Compila la regla y la corre con a=7, b=2 en la fila y un objeto vehiculo en los globales.</summary>
    private static IDictionary<string, object> Ejecutar(string regla, IDictionary<string, object> fila)
    {
        var compilada = Compiler.Compile(regla);
        // The compiler's message is passed to the assertion, so a failed compile shows why in the
        // test output.
        Assert.True(compilada.State == State.Ok, compilada.Message);
        IDictionary<string, object> globales = new ExpandoObject();
        globales["a"] = 100;
        globales["vehiculo"] = new ExpandoObject();
        var runner = new RuleRunner(NullLogger.Instance) { InstructionList = compilada.Instructions };
        // The row is registered before the globals, and both hold an "a". In "a + b * 2" the
        // result is 11, which is 7 + 2 * 2, so the rule reads the row's 7 and not the global 100.
        runner.RegisterVariable((ExpandoObject)fila);
        runner.RegisterVariable((ExpandoObject)globales);
        // Sumar('Prima') adds only the rows that have a Prima, giving 10 + 2.5 = 12.5. Contar()
        // counts all three individual rows, including the one with only "Otra".
        runner.ParametrosIndividuales = [Fila(("Prima", 10)), Fila(("Prima", 2.5m)), Fila(("Otra", 1))];
        // The group is looked up by name. Maximo('Prima', 'RC') gives 9 and Contar('RC') gives 2,
        // so that expression yields 11.0.
        runner.ParametrosGrupales = new() { [new GrupoInfo(1, "RC", "RC")] = [Fila(("Prima", 4)), Fila(("Prima", 9))] };
        return (IDictionary<string, object>)runner.Run()[0];
    }

    [Theory]
    [InlineData("a + b * 2", 11)]
    [InlineData("(a - b) / 2", 2.5)]
    [InlineData("-a + 1", -6)]
    [InlineData("1.5 * 2", 3.0)]
    [InlineData("'x' + a", "x7")]
    [InlineData("a < 7", false)]
    [InlineData("a <= 7", true)]
    [InlineData("a > 7", false)]
    [InlineData("a >= 7", true)]
    [InlineData("a == 7", true)]
    [InlineData("a != 7", false)]
    [InlineData("a > 1 && b > 5", false)]
    [InlineData("a > 1 || b > 5", true)]
    [InlineData("Sumar('Prima')", 12.5)]
    [InlineData("Maximo('Prima', 'RC') + Contar('RC')", 11.0)]
    [InlineData("Contar()", 3)]
    public void Expresion_AsignaYRetornaSuValor(string expresion, object esperado)
    {
        var fila = new ExpandoObject() as IDictionary<string, object>;
        fila["a"] = 7;
        fila["b"] = 2;

        // The braces are doubled because this is an interpolated string. The rule both assigns r
        // and returns it, and the returned value lands under "value".
        var salida = Ejecutar($"function calcular(a, b) {{ r = {expresion}; return r; }}", fila);

        Assert.Equal(esperado, salida["r"]);
        Assert.Equal(esperado, salida["value"]);
    }

    [Theory]
    [InlineData(30, 100, "adulto", 1)]
    [InlineData(10, 50, null, null)]
    public void IfElse_EligeLaRamaYAsignaPropiedades(int edad, int tarifa, string clase, object recargo)
    {
        var fila = new ExpandoObject() as IDictionary<string, object>;
        fila["edad"] = edad;

        var salida = Ejecutar("""
            function (edad) {
                if (edad >= 18) { tarifa = 100; vehiculo.Clase = 'adulto'; } else tarifa = 50;
                if (tarifa > 60) recargo = 1;
                return tarifa * 2;
            }
            """, fila);

        Assert.Equal(tarifa, salida["tarifa"]);
        Assert.Equal(tarifa * 2, salida["value"]);
        // With edad 10 the result holds no "vehiculo" key, even though the globals hold one, so
        // the result carries only names that a branch that actually ran assigned. With edad 30
        // vehiculo.Clase is "adulto".
        Assert.Equal(clase, salida.TryGetValue("vehiculo", out var v) ? ((IDictionary<string, object>)v)["Clase"] : null);
        Assert.Equal(recargo, salida.TryGetValue("recargo", out var r) ? r : null);
    }

    [Fact]
    public void BloqueVacio_SeCompilaComoSentenciaSinInstrucciones()
    {
        var fila = new ExpandoObject() as IDictionary<string, object>;
        fila["edad"] = 30;

        // Empty blocks may stand alone or as the if branch. Since 30 >= 18, the else never runs,
        // so tarifa is never set.
        var salida = Ejecutar("function (edad) { {} if (edad >= 18) {} else tarifa = 50; {} return 1; }", fila);

        Assert.False(salida.ContainsKey("tarifa"));
        Assert.Equal(1, salida["value"]);
    }

    [Theory]
    [InlineData("function () { x = ; return x; }", "Syntax error, unexpected SEMICOLON")]
    [InlineData("function () { return !x; }", "Syntax error, unexpected NOT")]
    [InlineData("function () { x = 1 # 2; return x; }", "Carácter no válido '#'")]
    [InlineData("function () { return 'abc; }", "Texto sin cerrar")]
    public void ErrorDeSintaxis_DaStateErrorYElMensaje(string regla, string mensaje)
    {
        var resultado = Compiler.Compile(regla);

        Assert.Equal(State.Error, resultado.State);
        Assert.Contains(mensaje, resultado.Message);
        // On a syntax error no instruction list is produced, not even an empty one.
        Assert.Null(resultado.Instructions);
    }

    /// <summary>
    /// The JSON rule in the next test names this class and method by text, so renaming either
    /// breaks that test and not the build.
    /// </summary>
    public static IEnumerable<object> LeerPrimas(string placa)
    {
        return [new { Placa = placa, Prima = 10 }, new { Placa = placa, Prima = 20 }];
    }

    [Fact]
    public void MetodoLectura_LlamaElMetodoYGuardaSusFilas()
    {
        var lista = new ListaVariablesCotizador();
        lista.ParametrosGlobales.Add(new ParametrosReglas { Identificador = "Placa", Valor = "ABC123" });
        var runner = new RuleRunnerMetodoLectura
        {
            ListaVariablesCotizador = lista,
            Rule = """
                {"class":"Compiler.Tests.CompilerTests","method":"LeerPrimas","scope":"individual",
                 "paramList":[{"name":"placa","scope":"global","parameter":"Placa"}],
                 "output":[{"field":"Prima","property":"PrimaBase"},{"field":"Placa","property":"Placa"}]}
                """
        };

        runner.Run();

        // Each returned object becomes one individual row. The "output" list maps its Prima field
        // to PrimaBase and keeps Placa under the same name; Placa arrives from the global
        // parameter of that name through "paramList".
        Assert.Equal(new object[] { 10, 20 }, lista.ParametrosIndividuales.Select(f => f.Single(p => p.Identificador == "PrimaBase").Valor));
        Assert.All(lista.ParametrosIndividuales, f => Assert.Equal("ABC123", f.Single(p => p.Identificador == "Placa").Valor));
        Assert.All(lista.ParametrosIndividuales.SelectMany(f => f), p => Assert.True(p.Salida));
    }
}
