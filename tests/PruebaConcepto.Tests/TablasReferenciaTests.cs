/*
 * Tests reference tables end to end with the program's registered services. The tests create a
 * table from its screen and upload CSV files through the upload controller, then load them. On the
 * query screen they browse, edit, add, delete and page rows. Each test instance works on a table
 * named Prueba plus eight hex characters of a new GUID, so runs do not collide. Helpers create the
 * table through the service, insert rows with raw SQL and read them back as one text per row.
 * Dispose removes the related rows in dependency order and then drops the table.
 */
using Bunit;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PruebaConcepto.Components.TablasReferencia;
using PruebaConcepto.Controllers;
using PruebaConcepto.Models;
using PruebaConcepto.Pages.TablasReferencia;
using PruebaConcepto.Services;
using TablasReferencia.Data;
using Xunit;

namespace PruebaConcepto.Tests;

/// <summary>
/// Tablas de referencia (crear, cargar, consultar) sobre la base de db/ (bash stubs/SqlServer/start.sh), con los
/// servicios tal como el programa los registra; cada prueba crea su propia tabla y la borra con sus registros al final.
/// </summary>
public class TablasReferenciaTests : ProgramaContext
{
    /// <summary>
    /// The N format gives 32 hex digits without dashes; taking the first eight keeps the name
    /// short.
    /// </summary>
    private readonly string _tabla = "Prueba" + Guid.NewGuid().ToString("N")[..8];

    private ValvitoService Servicio => _scope.ServiceProvider.GetRequiredService<ValvitoService>();

    private TablasReferenciaDbContext Contexto => _scope.ServiceProvider.GetRequiredService<TablasReferenciaDbContext>();

    /// <summary>
    /// SqlQueryRaw&lt;string&gt; maps a single column named Value, so every query aliases its
    /// column as "Value".
    /// </summary>
    private List<string> Consulta(string sql) => [.. Contexto.Database.SqlQueryRaw<string>(sql)];

    /// <summary>
    /// concat_ws skips nulls, so a row with no value and no date reads as its zone alone, for
    /// example Oeste editada. ORDER BY 1 sorts by that joined text.
    /// </summary>
    private List<string> Filas() => Consulta($"SELECT concat_ws(' ', zona, valor, to_char(fechavigencia, 'DD/MM/YYYY')) AS \"Value\" FROM referencia2.{_tabla} ORDER BY 1");

    /// <summary>
    /// The INSERT relies on the created columns being lower-case without spaces, for example
    /// fechavigencia for Fecha Vigencia.
    /// </summary>
    private int CrearTabla(params string[] filas)
    {
        Servicio.CrearTablaReferencia(_tabla, [new(1) { Nombre = "Zona", Longitud = 20 },
            new(2) { Nombre = "Valor", TipoColumna = TipoColumna.Flotante, PermitirNulos = true },
            new(3) { Nombre = "Fecha Vigencia", TipoColumna = TipoColumna.Fecha, PermitirNulos = true }]);
        foreach (var fila in filas)
            Contexto.Database.ExecuteSqlRaw($"INSERT INTO referencia2.{_tabla} (zona, valor, fechavigencia) VALUES ({fila})");
        // Single fails if the table's configuration was registered zero times or more than once.
        return Contexto.ConfiguracionBD.Single(x => x.NombreTabla == _tabla).ConfiguracionBDId;
    }

    /// <summary>Sube el archivo como DxUpload: en trozos de 16 bytes a UploadController.UploadChunkFile.</summary>
    private void Subir(string nombre, string contenido)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(contenido);
        // 16-byte chunks give several chunks even for short files; a 45-byte text, for instance,
        // goes as 16, 16 and 13 bytes.
        var trozos = bytes.Chunk(16).ToList();
        for (var i = 0; i < trozos.Count; i++)
        {
            // A fresh controller and HTTP context per chunk, as separate requests would have. The
            // metadata gives index, count and size, and its FileGuid is the same for every chunk
            // of one file but differs between files.
            var controlador = ActivatorUtilities.CreateInstance<UploadController>(_scope.ServiceProvider);
            controlador.ControllerContext.HttpContext = new DefaultHttpContext();
            controlador.Request.Form = new FormCollection(new()
            {
                ["chunkMetadata"] = $"{{\"Index\":{i},\"TotalCount\":{trozos.Count},\"FileSize\":{bytes.Length},\"FileName\":\"{nombre}\",\"FileType\":\"text/csv\",\"FileGuid\":\"{_tabla}{nombre}\"}}"
            });
            var trozo = new FormFile(new MemoryStream(trozos[i]), 0, trozos[i].Length, "uploadFile", nombre) { Headers = new HeaderDictionary(), ContentType = "text/csv" };
            // Every chunk must be accepted with a plain OK result.
            Assert.IsType<Microsoft.AspNetCore.Mvc.OkResult>(controlador.UploadChunkFile(trozo));
        }
    }

    [Fact]
    public void CrearTablaCreaLaTablaEnReferencia2YLaRegistraParaCargueYConsulta()
    {
        var pantalla = Pantalla(typeof(CrearTablaReferencia));
        pantalla.Find("input[placeholder='Nombre de la tabla']").Change(_tabla);

        // Four fields go through the form; the select value picks the column type, and the
        // checkbox is ticked only for nullable fields.
        foreach (var (nombre, tipo, nulos) in new[] { ("Zona", "0", false), ("Valor", "3", true), ("Vigencia", "2", true), ("Zona", "1", true) })
        {
            pantalla.Find("a.oi-plus").Click();
            pantalla.Find("form input[type=text]").Change(nombre);
            pantalla.Find("form select").Change(tipo);
            if (nulos) pantalla.Find("form input[type=checkbox]").Change(true);
            pantalla.Find("form").Submit();
        }
        // El nombre repetido se rechaza y el formulario sigue abierto.
        Assert.Contains("Ya existe un campo con el nombre Zona", pantalla.Find("form").TextContent);
        // Cancel closes the form of the rejected fourth field, so only three fields reach Crear
        // tabla.
        pantalla.FindAll("form button").Single(b => b.TextContent == "Cancelar").Click();
        pantalla.FindAll("button").Single(b => b.TextContent == "Crear tabla").Click();

        // The catalog holds the table name in lower case, so the lookup uses the lowered form.
        var tabla = _tabla.ToLowerInvariant();
        // Before the three fields comes a non-nullable integer key named id plus the table name.
        Assert.Equal([$"id{tabla} integer NO", "zona text NO", "valor double precision YES", "vigencia timestamp without time zone YES"],
            Consulta($"SELECT concat_ws(' ', column_name, data_type, is_nullable) AS \"Value\" FROM information_schema.columns WHERE table_schema = 'referencia2' AND table_name = '{tabla}' ORDER BY ordinal_position"));
        // The new table also appears as a data source of its own name, listing exactly this table.
        var fuente = Assert.Single(Servicio.GetFuentes(), x => x.Nombre == _tabla);
        Assert.Equal([_tabla], Servicio.GetTablasReferencia(fuente.Id).Select(x => x.Nombre));
        Assert.Empty(pantalla.FindAll("tbody tr"));
    }

    [Fact]
    public void CargueArchivosCargaCadaArchivoYDejaEnErrorElQueTieneUnValorMalo()
    {
        // The table starts with one old row, which must be gone after the load.
        var configuracionId = CrearTabla("'Vieja', 1, NULL");
        // mala.csv has only Zona and Valor, and its third line holds dos where a number is
        // expected.
        Subir("mala.csv", "Zona;Valor\r\nEste;1\r\nOeste;dos\r\n");
        // Decimal comma and day/month/year dates, which Filas reads back as 10.5 and 31/01/2024.
        Subir("buena.csv", "Zona;Valor;Fecha Vigencia\r\nNorte;10,5;31/01/2024\r\nSur;20;01/02/2024\r\n");
        // Un archivo que no llegó no recibe ids, y los siguientes conservan los suyos.
        List<ArchivoInfo> archivos = [new("falta.csv", 1), new("mala.csv", 25), new("buena.csv", 60)];
        // Cancelar una carga no deja cancelada la siguiente: al abrir de nuevo, Aceptar la entrega sin cancelar.
        List<bool> cancelado = [];
        var carga = Render<UploadFile>(p => p.Add(x => x.Visible, true).Add(x => x.ProcessCompleted, (_, c) => cancelado.Add(c)));
        carga.FindAll("button").Single(b => b.TextContent == "Cancelar").Click();
        carga.Render(p => p.Add(x => x.Visible, true));
        carga.FindAll("button").Single(b => b.TextContent == "Aceptar").Click();
        Assert.Equal([true, false], cancelado);

        // Registering and executing are separate calls, and the ids returned by the first are
        // passed to the second.
        Servicio.CargueArchivos(configuracionId, archivos, false, out var archivoIds, out var procesoIds);
        Servicio.EjecuteCargueArchivos(configuracionId, archivos, true, archivoIds, procesoIds);

        // Both files finish at progress 100, the bad one in Error; results are sorted by name so
        // the order of the list does not matter.
        Assert.Equal([("buena.csv", ProcesoEstado.Completado, 100), ("mala.csv", ProcesoEstado.Error, 100)],
            Servicio.GetCargueArchivos().Where(x => x.BaseDatos == _tabla).Select(x => (x.Archivo, x.ProcesoEstado, x.Progreso)).OrderBy(x => x.Archivo));
        Assert.Contains("Línea 3", Contexto.Proceso.Single(x => x.ProcesoId == procesoIds[0]).Descripcion);
        // Borrar datos antiguos vació la tabla una vez; del archivo malo no queda ninguna fila.
        Assert.Equal(["Norte 10.5 31/01/2024", "Sur 20 01/02/2024"], Filas());
    }

    [Fact]
    public void ConsultaListaLasFilasYLasEditaAgregaYElimina()
    {
        CrearTabla("'Norte', 10.5, '2024-01-31'", "'Sur', 20, '2024-02-01'", "'Oeste', NULL, NULL");
        var pantalla = Pantalla(typeof(ConsultaTablaReferencia));
        // The option value is read from the first select, so the test does not depend on the
        // table's id.
        var fuente = pantalla.FindAll("select")[0].Children.Single(x => x.TextContent == _tabla).GetAttribute("value");
        pantalla.FindAll("select")[0].Change(fuente);
        pantalla.FindAll("button").Single(b => b.TextContent == "Consultar").Click();
        // The first row shows 31/01/2024, Norte's date in day/month/year form.
        Assert.Contains("31/01/2024", pantalla.FindAll("tbody tr")[0].TextContent);

        // Selector prefix for the fixed-position popup, so inputs elsewhere on the page are not
        // matched.
        var popup = "div[style*='position:fixed'] ";
        pantalla.FindAll("tbody tr a.fa-search")[0].Click();
        // The magnifier opens the row read-only, so its text input must carry readonly.
        Assert.True(pantalla.Find(popup + "input[type=text]").HasAttribute("readonly"));
        pantalla.FindAll("button").Single(b => b.TextContent == "Cerrar").Click();
        pantalla.FindAll("tbody tr a.fa-pencil-alt")[0].Click();
        pantalla.Find(popup + "input[type=text]").Change("Norte editada");
        // 123456789 replaces 10.5; Filas later shows it with no decimals.
        pantalla.Find(popup + "input[type=number]").Change("123456789");
        pantalla.FindAll("button").Single(b => b.TextContent == "Aceptar").Click();
        // Una fila con valores NULL se ve y se edita.
        pantalla.FindAll("tbody tr").Single(x => x.TextContent.Contains("Oeste")).QuerySelector("a.fa-search")!.Click();
        pantalla.FindAll("button").Single(b => b.TextContent == "Cerrar").Click();
        pantalla.FindAll("tbody tr").Single(x => x.TextContent.Contains("Oeste")).QuerySelector("a.fa-pencil-alt")!.Click();
        pantalla.Find(popup + "input[type=text]").Change("Oeste editada");
        pantalla.FindAll("button").Single(b => b.TextContent == "Aceptar").Click();
        // La fila nueva toma la fecha de hoy en "Fecha Vigencia", que no se escribe.
        pantalla.Find("a.oi-plus").Click();
        pantalla.Find(popup + "input[type=text]").Change("Centro");
        pantalla.Find(popup + "input[type=number]").Change("95000000.5");
        pantalla.FindAll("button").Single(b => b.TextContent == "Aceptar").Click();
        // Deletes Sur and confirms with Si.
        pantalla.FindAll("tbody tr").Single(x => x.TextContent.Contains("Sur")).QuerySelector("a.fa-times")!.Click();
        pantalla.FindAll("button").Single(b => b.TextContent == "Si").Click();

        // Centro gets today's date; Oeste editada has neither value nor date, so only its name
        // remains.
        Assert.Equal([$"Centro 95000000.5 {DateTime.Today:dd/MM/yyyy}", "Norte editada 123456789 31/01/2024", "Oeste editada"], Filas());
        // Three rows remain on screen: three originals, plus one added, minus one deleted.
        Assert.Equal(3, pantalla.FindAll("tbody tr").Count);
    }

    [Fact]
    public void ConsultaPaginaLasFilasQueNoCabenEnUnaPaginaDe15()
    {
        // Zero-padded names keep text order equal to numeric order, leaving Zona16 as the one for
        // the second page.
        CrearTabla([.. Enumerable.Range(1, 16).Select(i => $"'Zona{i:00}', {i}, NULL")]);
        var pantalla = Pantalla(typeof(ConsultaTablaReferencia));
        var fuente = pantalla.FindAll("select")[0].Children.Single(x => x.TextContent == _tabla).GetAttribute("value");
        pantalla.FindAll("select")[0].Change(fuente);
        pantalla.FindAll("button").Single(b => b.TextContent == "Consultar").Click();
        Assert.Equal(15, pantalla.FindAll("tbody tr").Count);

        // The › link moves to the next page, which holds only the sixteenth row.
        pantalla.FindAll("a").Single(a => a.TextContent == "›").Click();
        Assert.Contains("Zona16", Assert.Single(pantalla.FindAll("tbody tr")).TextContent);
    }

    [Fact]
    public void CrearTablaInlineEmpiezaConSusFilasYLaEdicionConservaLoQueNoCambia()
    {
        var pantalla = Render<CrearTablaReferenciaInline>();
        // The inline screen starts with ten rows numbered 1 to 10.
        Assert.Equal(Enumerable.Range(1, 10), pantalla.Instance.FilasTabla.Select(x => x.FilaTablaId));

        pantalla.Find("input[placeholder='Nombre de la tabla de referencia a crear']").Change(_tabla);
        pantalla.FindAll("tbody tr a.fa-pencil-alt")[1].Click();
        // Find takes the first text input in the body, which is the one in the row being edited.
        pantalla.Find("tbody tr input[type=text]").Change("Otra");
        pantalla.FindAll("a").Single(a => a.TextContent == "Guardar").Click();

        var fila = pantalla.Instance.FilasTabla[1];
        // The row keeps id 2 and type Entero; only its name changes.
        Assert.Equal((2, "Otra", TipoColumna.Entero), (fila.FilaTablaId, fila.Nombre, fila.TipoColumna));
    }

    protected override void Dispose(bool disposing)
    {
        // Deletes in dependency order: processes of type 1 tied to this table's files, the files,
        // the column settings, the table configuration and its data source, then drops the table.
        // IF EXISTS covers tests that never created the table.
        Contexto.Database.ExecuteSqlRaw($"""
            DELETE FROM pro_proceso WHERE pti_id = 1 AND pro_relacion1 IN (SELECT a.arc_id FROM referencia.arc_archivo a JOIN referencia.cbd_configuracionbd c ON c.cbd_id = a.cbd_id WHERE c.cbd_nombretabla = '{_tabla}');
            DELETE FROM referencia.arc_archivo a USING referencia.cbd_configuracionbd c WHERE c.cbd_id = a.cbd_id AND c.cbd_nombretabla = '{_tabla}';
            DELETE FROM referencia.cco_configuracioncolumna o USING referencia.cbd_configuracionbd c WHERE c.cbd_id = o.cbd_id AND c.cbd_nombretabla = '{_tabla}';
            DELETE FROM referencia.cbd_configuracionbd WHERE cbd_nombretabla = '{_tabla}';
            DELETE FROM referencia.fda_fuentedatos WHERE fda_nombre = '{_tabla}';
            DROP TABLE IF EXISTS referencia2.{_tabla};
            """);
        // base.Dispose runs last, so the scope and Contexto are still alive during the cleanup.
        base.Dispose(disposing);
    }
}
