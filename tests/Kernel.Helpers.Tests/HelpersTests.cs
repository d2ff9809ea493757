/*
 * Exercises the Kernel.Helpers utilities on their own: default logging to files, a JSON converter
 * that infers CLR types, property copying between objects, removing indentation from SQL text, a
 * configuration-file monitor that can be switched on and off, and NEStopwatch.
 */
using System.Text.Json;
using Kernel.Helpers;
using Kernel.Helpers.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Kernel.Helpers.Tests;

public class HelpersTests
{
    [Fact]
    public void ConfigureDefaultLogging_EscribeElArchivoDeLog()
    {
        var logs = Path.Combine(Directory.GetCurrentDirectory(), "Logs");
        // Logs is removed first so that the single file found afterwards is the one this run
        // wrote.
        if (Directory.Exists(logs))
            Directory.Delete(logs, true);
        // The host is disposed when this block ends, before the file is read.
        using (var host = Host.CreateDefaultBuilder().ConfigureDefaultLogging<HelpersTests, HelpersTests>().Build())
        {
            host.Services.GetRequiredService<ILogger<HelpersTests>>().LogWarning("mensaje de prueba");
        }
        var file = Assert.Single(Directory.GetFiles(logs));
        Assert.Contains("[WRN] mensaje de prueba", File.ReadAllText(file));
    }

    [Fact]
    public void ObjectToInferredTypesConverter_InfiereLosTipos()
    {
        var options = new JsonSerializerOptions { Converters = { new ObjectToInferredTypesConverter() } };
        var values = JsonSerializer.Deserialize<object[]>("""[true, 5, 2.5, "2024-01-31T00:00:00", "texto", {"a":1}]""", options);
        // The converter maps JSON true to bool, 5 to long, 2.5 to double and an ISO date string to
        // DateTime. Any other string stays a string, and an object stays a JsonElement that
        // serializes back unchanged.
        Assert.Equal(new[] { typeof(bool), typeof(long), typeof(double), typeof(DateTime), typeof(string), typeof(JsonElement) },
            values.Select(v => v.GetType()));
        Assert.Equal("""{"a":1}""", JsonSerializer.Serialize<object>(values[5], options));
    }

    class Origen { public string Nombre { get; set; } public int Valor { get; set; } public string Nota { get; set; } public int? Otro { get; set; } }
    class Destino { public string Nombre { get; set; } = "viejo"; public int Valor { get; set; } public string Nota { get; set; } = "nota"; public int Otro { get; set; } = 7; }

    [Fact]
    public void CopyObjectProperties_CopiaNombreYTipoIgualesSinNulosNiIgnorados()
    {
        var destino = new Destino();
        // Nombre is copied. Valor is named as ignored, so it stays at 0. Nota is null in the
        // source, so "nota" is kept. Otro is int? in the source and int in the target, so 7 is
        // kept.
        destino.CopyObjectProperties(new Origen { Nombre = "nuevo", Valor = 3, Nota = null, Otro = 9 }, nameof(Destino.Valor));
        Assert.Equal(("nuevo", 0, "nota", 7), (destino.Nombre, destino.Valor, destino.Nota, destino.Otro));
    }

    [Fact]
    public void TrimSqlQuery_QuitaLaSangriaDeLasLineasCRLF()
    {
        var sql = "\r\n        SELECT a\r\n        FROM t\r\n";
        // With CRLF line ends the common indentation and the leading empty line are removed. The
        // LF-only text comes back unchanged.
        Assert.Equal("SELECT a\r\nFROM t\r\n", sql.TrimSqlQuery());
        Assert.Equal("  SELECT a\n  FROM t\n", "  SELECT a\n  FROM t\n".TrimSqlQuery());
    }

    [Fact]
    public async Task ConfigurationMonitor_AvisaUnCambioSoloConElMonitoreoEncendido()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var path = Path.Combine(dir, "Plugins.json");
        File.WriteAllText(path, """{"Plugins":[]}""");
        var configuration = new ConfigurationBuilder().SetBasePath(dir).AddJsonFile("Plugins.json", false, true).Build();
        var cambios = 0;
        // The callback may run on another thread, hence Interlocked.
        using var monitor = new ConfigurationMonitor(NullLogger.Instance, path, configuration, () => Interlocked.Increment(ref cambios));

        monitor.MonitoringEnabled = false;
        File.WriteAllText(path, """{"Plugins":[1]}""");
        // The test waits 1.5 s to give a switched-off monitor time to report the change, which it
        // must not do.
        await Task.Delay(1500);
        Assert.Equal(0, cambios);

        monitor.MonitoringEnabled = true;
        File.WriteAllText(path, """{"Plugins":[2]}""");
        // The test polls for up to 5 s and then expects exactly one notification for the single
        // write.
        for (var i = 0; i < 50 && cambios == 0; i++)
            await Task.Delay(100);
        Assert.Equal(1, cambios);
    }

    [Fact]
    public void NEStopwatch_MuestraElTiempoTranscurrido()
    {
        var watch = Helpers.NEStopwatch.StartNew();
        Thread.Sleep(20);
        // ToString gives text that TimeSpan.Parse reads.
        Assert.True(TimeSpan.Parse(watch.ToString()) >= TimeSpan.FromMilliseconds(20));
        watch.Reset();
        Assert.Equal(TimeSpan.Zero.ToString(), watch.ToString());
    }
}
