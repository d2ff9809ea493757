/*
 * These tests drive the definition screens and components through bUnit against the sample
 * database. Afterwards they read back what was saved, through the context or through the
 * component's in-memory data. The ambient transaction is opened when the class is built, before
 * any rendering, and is disposed without Complete. That rollback is what lets each test add, edit
 * and delete sample rows freely. Abrir walks the tree by node text. The grid and popup tests fill
 * forms by input position, so they depend on the order in which those forms lay out their fields.
 */
using System.Transactions;
using Bunit;
using DevExpress.Blazor;
using Infraestructura.Data;
using Infraestructura.Models.POCO;
using Microsoft.Extensions.DependencyInjection;
using PruebaConcepto.Components;
using PruebaConcepto.Components.Definiciones;
using PruebaConcepto.Models;
using PruebaConcepto.Pages.Definiciones;
using PruebaConcepto.Shared;
using Xunit;

namespace PruebaConcepto.Tests;

/// <summary>
/// Definición de paquetes y productos sobre la muestra de db/ (bash stubs/SqlServer/start.sh), con
/// los servicios del programa; lo que escriben queda en una transacción que se deshace (la copia
/// corre en su propia conexión, que Npgsql une a la transacción del TransactionScope).
/// </summary>
public class DefinicionesTests : ProgramaContext
{
    /// <summary>
    /// Complete is never called, so disposing the scope rolls back every write. The Enabled option
    /// lets the ambient transaction follow the components' async continuations.
    /// </summary>
    private readonly TransactionScope _transaccion = new(TransactionScopeAsyncFlowOption.Enabled);

    /// <summary>
    /// Tests clear its ChangeTracker before re-querying, so entities tracked by earlier queries do
    /// not hide what the screens stored.
    /// </summary>
    private ValvitoDbContext Contexto => _scope.ServiceProvider.GetRequiredService<ValvitoDbContext>();

    /// <summary>Abre, en orden, los nodos del árbol con esos textos.</summary>
    private static void Abrir(IRenderedComponent<ErrorHandler> pantalla, params string[] nodos)
    {
        // Each node is matched by the trimmed text of its second child and opened by clicking its
        // first child. Pass parents before children, because WaitForElements only waits for the
        // list to be non-empty and First throws if the next node has not appeared.
        foreach (var nodo in nodos)
            pantalla.WaitForElements("li > div").First(d => d.Children.Length > 1 && d.Children[1].TextContent.Trim() == nodo).Children[0].Click();
    }

    [Fact]
    public void ParametrosGridAdicionaEditaYEliminaUnParametroSinRecargar()
    {
        // Single throws unless the call returns exactly one task, and again at the next line
        // unless that task has exactly one TareaAlcance, so the sample must keep that shape.
        var tarea = _scope.ServiceProvider.GetRequiredService<Services.ValvitoService>().GetTareaProcesos(2, 1, [1]).Single();
        var alcance = tarea.TareaAlcance.Single();
        var grid = Render<ParametrosGrid>(p => p.Add(x => x.TareaParametros, alcance.TareaParametros)
            .Add(x => x.TareaId, tarea.TareaId).Add(x => x.AgrupacionId, alcance.AgrupacionId).Add(x => x.AlcanceId, alcance.AlcanceId));
        // Finds the parameter this test adds, by its task and the TasaAplicada identifier; the
        // result is empty before the add and after the delete.
        IEnumerable<Infraestructura.Models.POCO.DefinicionParametro> Nuevos() =>
            Contexto.DefinicionParametro.Where(x => x.DefinicionTareaId == tarea.TareaId && x.Identificador == "TasaAplicada").ToList();
        // Submitting the form commits the row to the grid, the button persists it, and clearing
        // the tracker makes Nuevos read the stored rows.
        void Guardar()
        {
            grid.Find("form").Submit();
            grid.FindAll("button").Single(b => b.TextContent == "Guardar parámetros").Click();
            Contexto.ChangeTracker.Clear();
        }

        // Adds a new row; the first two text inputs take the name and the identifier.
        grid.Find("a.oi-plus").Click();
        var campos = grid.FindAll("form input[type=text]");
        campos[0].Change("Tasa aplicada");
        campos[1].Change("TasaAplicada");
        grid.Find("form textarea").Change("Tasa de la agrupación");
        grid.FindAll("form select")[0].Change("1");
        // Omitir: la consolidación que el catálogo tiene después de Promedio.
        grid.FindAll("form select")[1].Change("8");
        grid.Find("form input[type=number]").Change("3");
        Guardar();
        // Assert.Single checks that exactly one row was created and returns it; the option chosen
        // in the second select must be stored as Omitir.
        Assert.Equal((int)Modelos.Consolidacion.Omitir, Assert.Single(Nuevos()).ConsolidacionTipoId);

        // La fila recién guardada se edita y se elimina sin recargar la pantalla.
        grid.FindAll("a.fa-pencil-alt")[2].Click();
        // In the edit form the third text box holds what is stored as Formato, as the assertion
        // below reads.
        grid.FindAll("form input[type=text]")[2].Change("P4");
        Guardar();
        Assert.Equal("P4", Assert.Single(Nuevos()).Formato);

        // Deleting leaves no edit form to submit, so the save button is clicked directly instead
        // of calling Guardar.
        grid.FindAll("a.fa-times")[2].Click();
        grid.FindAll("button").Single(b => b.TextContent == "Guardar parámetros").Click();
        Contexto.ChangeTracker.Clear();
        Assert.Empty(Nuevos());
    }

    [Fact]
    public void ParametrosListaPopupGuardaLosValoresEditadosAdicionadosYEliminados()
    {
        // Opens the popup for list 1; each test edits the values of that list.
        var popup = Render<ParametrosListaPopup>(p => p.Add(x => x.EntityInfo, new EntityInfo(1, "Formas de pago", Entity.ParametroLista))
            .Add(x => x.ShowPopup, true));
        // The fields are filled in order: name, value, description. The test asserts the submit
        // button is enabled before submitting, so a form that stays invalid fails here instead of
        // silently doing nothing.
        void Formulario(params string[] valores)
        {
            popup.FindAll("form input[type=text]")[0].Change(valores[0]);
            popup.FindAll("form input[type=text]")[1].Change(valores[1]);
            popup.Find("form textarea").Change(valores[2]);
            Assert.Null(popup.Find("form button[type=submit]").GetAttribute("disabled"));
            popup.Find("form").Submit();
        }

        popup.FindAll("a.fa-pencil-alt")[1].Click();
        Formulario("Semestral", "Semestral vencido", "Pago semestral");
        popup.Find("a.oi-plus").Click();
        Formulario("Trimestral", "Trimestral", "Pago trimestral");
        popup.FindAll("a.fa-times")[0].Click();
        popup.FindAll("button").Single(b => b.TextContent == "Guardar").Click();

        // Ordering by Nombre makes the check independent of storage order. List 1 must end with
        // exactly the edited row and the added row after the delete.
        Assert.Equal([("Semestral", "Semestral vencido"), ("Trimestral", "Trimestral")],
            Contexto.ParametroValor.Where(x => x.ParametroListaId == 1).OrderBy(x => x.Nombre).AsEnumerable().Select(x => (x.Nombre, x.Valor)));
    }

    [Fact]
    public void ParametrosListaPopupNoAceptaDosFilasNuevasConElMismoNombre()
    {
        var popup = Render<ParametrosListaPopup>(p => p.Add(x => x.EntityInfo, new EntityInfo(1, "Formas de pago", Entity.ParametroLista))
            .Add(x => x.ShowPopup, true));
        // Adds two new rows with the same name; the second submit must be rejected.
        foreach (var valor in new[] { "T1", "T2" })
        {
            popup.Find("a.oi-plus").Click();
            popup.FindAll("form input[type=text]")[0].Change("Trimestral");
            popup.FindAll("form input[type=text]")[1].Change(valor);
            popup.Find("form").Submit();
        }

        Assert.Contains("Ya existe un parámetro con el nombre Trimestral", popup.Find(".validation-message").TextContent);
        // Checks the popup's in-memory Data, since nothing is saved: only the first row, with
        // value T1, is kept.
        Assert.Equal("T1", Assert.Single(popup.Instance.Data, x => x.Nombre == "Trimestral").Valor);
    }

    [Fact]
    public void ElArbolDeProcesosCambiaDeEntidadAntesDeTenerRegistroMaestro()
    {
        var arbol = Render<DefinicionProcesosTreeView>(p => p.Add(x => x.EntityInfo, new EntityInfo(1, "RC Contractual", Entity.Producto)));

        // The second render swaps the product right after the first. The spinner shows the tree is
        // loading the new entity rather than failing.
        arbol.Render(p => p.Add(x => x.EntityInfo, new EntityInfo(2, "RC Extracontractual", Entity.Producto)));

        Assert.NotNull(arbol.Find(".spinner"));
    }

    [Fact]
    public void UnRegistroMaestroSinGuardarQuedaSeleccionado()
    {
        var pagina = Render<CopiarProductos>(p => p.Add(x => x.RecordId, 1));
        var nuevo = new EntityInfo(0, "Producto nuevo", Entity.Producto);

        // The setter runs on the renderer's dispatcher. Assert.Same then checks that the unsaved
        // instance is kept and not replaced by a stored record.
        pagina.InvokeAsync(() => pagina.Instance.MasterRecord = nuevo);

        Assert.Same(nuevo, pagina.Instance.MasterRecord);
    }

    [Fact]
    public void LosAmparosDelPlanSonHojasDelArbol()
    {
        var pantalla = Pantalla(typeof(DefinicionProductos), 1);
        pantalla.WaitForAssertion(() => Assert.Contains("Amparos", pantalla.Markup));

        Abrir(pantalla, "Amparos");

        // A leaf has an empty toggle, so its first child carries no text.
        var amparo = pantalla.FindAll("li > div").Single(d => d.Children.Length > 1 && d.Children[1].TextContent.Trim() == "Muerte accidental");
        Assert.Empty(amparo.Children[0].TextContent);
    }

    [Fact]
    public void ElWorkflowMuestraComoTextoLaRamaCompletaDespuesDeSuPaso()
    {
        // Si la regla de Vehículos da falso, el workflow sigue a Revisión y termina en Aprobación.
        Paso Paso(string nombre) => new() { Nombre = nombre, Descripcion = nombre, TipoPasoId = 4, RolId = 1, UbicacionPasoId = 1, WorkflowId = 1 };
        // Transition 5 is pointed at a new Revisión step, and an Aprobar transition leads on to
        // Aprobación. The transaction scope discards these writes.
        var revision = Paso("Revisión");
        var aprobacion = Paso("Aprobación");
        Contexto.Transicion.Single(x => x.TransicionId == 5).PasoFinal = revision;
        Contexto.Transicion.Add(new Transicion { Nombre = "Aprobar", Descripcion = "Aprobar", PasoInicial = revision, PasoFinal = aprobacion });
        Contexto.SaveChanges();

        var pantalla = Pantalla(typeof(DefinicionProductos), 1);
        pantalla.WaitForAssertion(() => Assert.Contains("Aprobación", pantalla.Find("table").TextContent));

        // The branch is listed as text right after Vehículos, before Liquidación and Fin.
        Assert.Equal(["Inicio", "Datos de la póliza", "Vehículos", "Revisión", "Aprobación", "Liquidación", "Fin"],
            pantalla.Find("table").QuerySelectorAll("tbody tr").Select(x => x.Children[0].TextContent));
        // The Columns fragment is rendered on its own to count its column components: three plain
        // columns and no date column.
        var columnas = Render(pantalla.FindComponent<DxDataGrid<IDictionary<string, object>>>().Instance.Columns);
        Assert.Equal(3, columnas.FindComponents<DxDataGridColumn>().Count);
        Assert.Empty(columnas.FindComponents<DxDataGridDateEditColumn>());
    }

    [Theory]
    [InlineData("function recargo() { Prima = Prima * 1.07; return true; }", "La regla se guardó exitosamente")]
    [InlineData("function recargo() { Prima = Prima * ; return true; }", "La regla tiene errores: Syntax error")]
    public void LaReglaDeLaTareaSeValidaYSoloSeGuardaSinErrores(string regla, string mensaje)
    {
        // Kept so the failing case can check that the stored rule did not change.
        var original = Contexto.DefinicionRegla.Single(x => x.DefinicionReglaId == 5).Regla;
        var pantalla = Pantalla(typeof(DefinicionProductos), 2);
        // Al cambiar de producto, el workflow muestra el proceso del producto escogido.
        pantalla.WaitForElement("select").Change("0");
        pantalla.WaitForAssertion(() => Assert.Contains("Liquidación RCC", pantalla.Find("table").TextContent));

        Abrir(pantalla, "Tareas", "Liquidación RCC", "Grupal: Agrupación RC", "Reglas", "Recargo de la agrupación");
        pantalla.Find("textarea").Change(regla);
        pantalla.FindAll("button").Single(b => b.TextContent == "Validar y guardar regla").Click();

        Assert.Contains(mensaje, pantalla.Find(".validation-message").TextContent);
        Contexto.ChangeTracker.Clear();
        // The tracker was cleared, so the query reads the database. A rejected rule leaves the
        // original in place; an accepted one replaces it.
        Assert.Equal(mensaje.Contains("errores") ? original : regla, Contexto.DefinicionRegla.Single(x => x.DefinicionReglaId == 5).Regla);
    }

    [Theory]
    [InlineData(typeof(DefinicionPaquetes), "Flota copia", "RC Contractual (Flota copia)")]
    [InlineData(typeof(DefinicionProductos), "RC copia", "Liquidación RCC")]
    [InlineData(typeof(CopiarProductos), "RC copia", "RC copia")]
    public void LaCopiaQuedaConSuNombreYSuDefinicion(Type pagina, string nombre, string muestra)
    {
        var pantalla = Pantalla(pagina, 1);

        // /CopiarProductos copia sin diálogo: solo pide el nombre.
        if (pagina == typeof(CopiarProductos)) pantalla.WaitForElement("input").Change(nombre);
        else
        {
            // The other pages open a dialog that asks for a name and a description before copying.
            pantalla.WaitForElement("button[title^=Copiar]").Click();
            pantalla.Find("input[maxlength='200']").Change(nombre);
            pantalla.Find("textarea[maxlength='4000']").Change("Copia de prueba");
        }
        pantalla.FindAll("button").Single(b => b.TextContent.StartsWith("Copiar ")).Click();

        // Picks the new copy in the combo by its option text; the page must then show the text
        // expected for that copy.
        var combo = pantalla.Find("select");
        var opcion = combo.Children.Single(o => o.TextContent == nombre);
        combo.Change(opcion.GetAttribute("value"));
        pantalla.WaitForAssertion(() => Assert.Contains(muestra, pantalla.Markup));
    }

    protected override void Dispose(bool disposing)
    {
        // The transaction is released before the base dispose runs, which rolls back the test's
        // writes.
        _transaccion.Dispose();
        base.Dispose(disposing);
    }
}
