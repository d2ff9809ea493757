using System.Text.Json;
using Kernel.Core;
using Kernel.Plugins;
using Kernel.Plugins.Events;
using Kernel.WebAPI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Kernel.Tests;

/// <summary>
/// Plugin de prueba: una acción y un filtro que la prueba ejecuta por la API del kernel.
/// </summary>
public class PluginPrueba(API.Services kernelAPI, string pluginPath) : PluginModuleBase<PluginPrueba>(kernelAPI, pluginPath)
{
    protected override void SetupEvents()
    {
        Actions.Add(this.CreateAction("Saludado", args => ((List<string>)args[0]).Add("Hola")));
        Filters.Add(this.CreateFilter<string>("Saludo", args => "Hola " + args[0], serializeResult: false));
    }

    protected override bool InstallPlugin() => true;

    protected override void UninstallPlugin() { }
}

public class StartupPrueba(IConfiguration configuration) : StartupWebAPI<StartupPrueba>(configuration);

public class PluginsManagerTests
{
    [Fact]
    public async Task StartPlugins_InstalaYActivaElPluginDePluginsJson()
    {
        var carpeta = Directory.CreateTempSubdirectory("kernel").FullName;
        var plugin = Path.Combine(carpeta, "Plugins", "Prueba", Path.GetFileName(typeof(PluginPrueba).Assembly.Location));
        Directory.CreateDirectory(Path.GetDirectoryName(plugin));
        File.Copy(typeof(PluginPrueba).Assembly.Location, plugin);
        var nombre = typeof(PluginPrueba).FullName;
        File.WriteAllText(Path.Combine(carpeta, "Plugins.json"),
            $$"""{"Plugins":[{"PluginName":"{{nombre}}","PluginPath":{{JsonSerializer.Serialize(plugin)}},"IsInstalled":true}]}""");

        var directorio = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(carpeta);
        try
        {
            using var host = await new HostBuilder()
                .ConfigureWebHost(web => web.UseTestServer().UseStartup<StartupPrueba>())
                .StartAsync();
            var api = host.Services.GetRequiredService<API.Services>();

            Assert.Equal("Hola Ana", api.DoFilter<string>(nombre + ".Saludo", ["Ana"]));
            var saludos = new List<string>();
            api.DoAction(nombre + ".Saludado", [saludos]);
            Assert.Equal(["Hola"], saludos);

            var guardado = JsonDocument.Parse(File.ReadAllText("Plugins.json")).RootElement.GetProperty("Plugins")[0];
            Assert.True(guardado.GetProperty("IsInstalled").GetBoolean());
            Assert.True(guardado.GetProperty("IsActivated").GetBoolean());
        }
        finally
        {
            Directory.SetCurrentDirectory(directorio);
            Directory.Delete(carpeta, true);
        }
    }
}
