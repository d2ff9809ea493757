/*
 * Renders the program's menu screens and one parameter grid with the program's own registered
 * services, and checks them against the sample data in the database. Screens are built through
 * Pantalla, so each one resolves its services from the test's scope. Lists load after the first
 * render, so every markup check is wrapped in WaitForAssertion. The grid test opens a transaction
 * on the scoped context before saving and disposes it without committing.
 */
using Bunit;
using Infraestructura.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PruebaConcepto.Components.Definiciones;
using PruebaConcepto.Pages.Cotizador;
using PruebaConcepto.Pages.Definiciones;
using PruebaConcepto.Pages.TablasReferencia;
using Xunit;

namespace PruebaConcepto.Tests;

/// <summary>
/// Las pantallas del menú sobre la muestra de db/.
/// </summary>
public class PantallasTests : ProgramaContext
{
    /// <summary>
    /// Each row pairs a page type with a text that must show up once the page has loaded its data.
    /// </summary>
    [Theory]
    [InlineData(typeof(DefinicionPaquetes), "Flota de vehículos")]
    [InlineData(typeof(DefinicionProductos), "RC Extracontractual")]
    [InlineData(typeof(CargueArchivos), "Vehiculos")]
    [InlineData(typeof(ConsultaTablaReferencia), "Vehiculos")]
    [InlineData(typeof(CrearTablaReferencia), "Crear tabla")]
    [InlineData(typeof(CotizadorPaquetes), "Flota de vehículos")]
    [InlineData(typeof(CotizadorProductos), "RC Contractual")]
    public void CadaPantallaDelMenuAbreConLaMuestraEnSusListas(Type pagina, string muestra)
    {
        var pantalla = Pantalla(pagina);

        // WaitForAssertion re-runs the check after each render until it passes or times out.
        pantalla.WaitForAssertion(() => Assert.Contains(muestra, pantalla.Markup));
    }

    [Fact]
    public void ElProductoElegidoMuestraSuWorkflowYSusPlanes()
    {
        // A recordId above zero is passed as the page's RecordId parameter, so product 1 is opened
        // directly.
        var pantalla = Pantalla(typeof(DefinicionProductos), recordId: 1);

        pantalla.WaitForAssertion(() => Assert.Contains("Liquidación RCC", pantalla.Markup));
        // The first cell of every body row must give the steps in exactly this order, so a
        // missing, extra or reordered step fails.
        Assert.Equal(["Inicio", "Datos de la póliza", "Vehículos", "Liquidación", "Fin"],
            pantalla.FindAll("table tbody tr").Select(f => f.Children[0].TextContent));
        Assert.Contains("Plus", pantalla.Markup);
    }

    /// <summary>
    /// Cotizador de productos: el proceso se inicia solo con un producto y uno de sus planes elegidos.
    /// </summary>
    [Fact]
    public void CotizadorProductosIniciaSoloConProductoYPlan()
    {
        var pantalla = Pantalla(typeof(CotizadorProductos));
        // Elegir retries until the select at that index exists and accepts the option, because a
        // later select appears only after an earlier choice re-renders the page.
        void Elegir(int lista, string opcion) => pantalla.WaitForAssertion(() => pantalla.FindAll("select")[lista].Change(opcion));
        // Iniciar waits until the button's enabled state, meaning no disabled attribute, matches
        // the expected value. Single fails if the caption is missing or repeated.
        void Iniciar(bool habilitado) => pantalla.WaitForAssertion(() =>
            Assert.Equal(habilitado, !pantalla.FindAll("button").Single(b => b.TextContent == "Iniciar proceso").HasAttribute("disabled")));

        // A value in both selects enables the button.
        Elegir(0, "0");
        Elegir(1, "1");
        Iniciar(true);
        // Otro producto con dos planes deja el plan sin elegir.
        Elegir(0, "1");
        Iniciar(false);
        Elegir(1, "0");
        // Even with plan 0 chosen just before, -1 in the first select leaves the button disabled.
        Elegir(0, "-1");
        Iniciar(false);
    }

    [Fact]
    public void ParametrosGridGuardaLaFilaEditada()
    {
        // Disposing this transaction uncommitted discards the saved format, provided the save goes
        // through this same scoped context.
        var contexto = _scope.ServiceProvider.GetRequiredService<ValvitoDbContext>();
        using var transaccion = contexto.Database.BeginTransaction();
        // Task 2 must come back alone, with a single alcance whose parameters and ids feed the
        // grid.
        var tarea = _scope.ServiceProvider.GetRequiredService<Services.ValvitoService>().GetTareaProcesos(2, 1, [1]).Single();
        var alcance = tarea.TareaAlcance.Single();
        var grid = Render<ParametrosGrid>(p => p.Add(x => x.TareaParametros, alcance.TareaParametros)
            .Add(x => x.TareaId, tarea.TareaId).Add(x => x.AgrupacionId, alcance.AgrupacionId).Add(x => x.AlcanceId, alcance.AlcanceId));

        // Opens the first row for editing, writes N2 into the third text input, submits the row
        // and then persists everything with Guardar parámetros.
        grid.FindAll("a.fa-pencil-alt")[0].Click();
        grid.FindAll("form input[type=text]")[2].Change("N2");
        grid.Find("form").Submit();
        grid.FindAll("button").Single(b => b.TextContent == "Guardar parámetros").Click();

        // Clearing the tracker makes the query read from the database instead of returning an
        // already tracked entity.
        contexto.ChangeTracker.Clear();
        Assert.Equal("N2", contexto.DefinicionParametro.Single(x => x.DefinicionParametroId == 12).Formato);
    }
}
