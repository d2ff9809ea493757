/*
 * Runs ValvitoDbContext against the sample database, with the context built through the same
 * ConfigureDbContext service setup the application uses. The tests read a package with its
 * products, look up a group parameter by scope and group name, compile every function rule stored
 * in the sample, and check which group a group-scope RuleRunnerMetodoLectura records.
 */
using CompilerCore;
using Infraestructura.Data;
using Infraestructura.Extensions;
using Kernel.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Modelos;
using Xunit;

namespace Infraestructura.Tests;

/// <summary>
/// Needs the database of db/ (bash stubs/SqlServer/start.sh); the connection string comes from
/// appsettings.json or ConnectionStrings__DefaultConnection.
/// </summary>
public class ValvitoDbContextTests
{
    private static ValvitoDbContext Contexto()
    {
        // Each call builds a new service provider and context, and each test disposes the context
        // it gets.
        var servicios = new ServiceCollection().ConfigureDbContext<ValvitoDbContext>(KernelHelper.GetConfiguration(null, false, false));
        return servicios.BuildServiceProvider().GetRequiredService<ValvitoDbContext>();
    }

    [Fact]
    public void LeeElPaqueteDeMuestraConSusProductos()
    {
        using var contexto = Contexto();

        var paquete = contexto.Paquete.Include(p => p.PaqueteProducto).ThenInclude(pp => pp.Producto).Single(p => p.PaqueteId == 1);

        Assert.Equal("Flota de vehículos", paquete.Nombre);
        Assert.Equal(["RC Contractual", "RC Extracontractual"], paquete.PaqueteProducto.Select(pp => pp.Producto.Nombre).Order());
    }

    [Fact]
    public void EncuentraElParametroGrupalComoLoBuscaElCotizador()
    {
        using var contexto = Contexto();

        // All four filters must match, and the group is filtered by its Nombre, while the test
        // then checks its Identificador.
        var parametro = contexto.DefinicionParametro
            .Where(x => x.Identificador == "Prima" && x.DefinicionTareaId == 3 && x.AlcanceTipoId == (int)TipoAlcance.Grupal && x.DefinicionAgrupacion.Nombre == "Agrupación RC")
            .Include(y => y.DefinicionAgrupacion).Include(z => z.DefinicionAgrupacionIdDestinoNavigation).FirstOrDefault();

        Assert.NotNull(parametro);
        Assert.Equal("AgrupacionRC", parametro.DefinicionAgrupacion.Identificador);
        Assert.Equal(Consolidacion.Suma, (Consolidacion)parametro.ConsolidacionTipoId);
    }

    [Fact]
    public void LasReglasFuncionDeLaMuestraCompilan()
    {
        using var contexto = Contexto();

        var reglas = contexto.DefinicionRegla.Where(r => r.ReglaTipoId == 1 || r.ReglaTipoId == 5).OrderBy(r => r.DefinicionReglaId).ToList();

        // The sample holds 7 rules of types 1 and 5. Adding or removing such a rule in db/ changes
        // this count.
        Assert.Equal(7, reglas.Count);
        Assert.All(reglas, r => Assert.Equal(Compiler.State.Ok, Compiler.Compiler.Compile(r.Regla).State));
    }

    [Theory]
    [InlineData("AgrupacionRC", 1)]
    [InlineData("NoExiste", 0)]
    public void MetodoLecturaGrupalBuscaElGrupoPorSuIdentificador(string coleccion, int grupoId)
    {
        var variables = new ListaVariablesCotizador();
        var regla = new RuleRunnerMetodoLectura
        {
            Rule = $$"""{"class":"Tarifas.LecturaTarifas","method":"Leer","paramList":[],"scope":"grupal","collection":"{{coleccion}}","output":[]}""",
            ListaVariablesCotizador = variables
        };

        regla.Run();

        // A group-scope read always adds exactly one group key. Its DefinicionAgrupacionId is the
        // group whose Identificador matches "collection", or 0 when none matches, as with
        // "NoExiste".
        Assert.Equal(grupoId, Assert.Single(variables.ParametrosGrupales.Keys).DefinicionAgrupacionId);
    }
}
