/*
 * Provides the fixtures for the kernel tests: a test plugin, startups for a plain and a secured
 * Web API and for a web app, and Entorno. Entorno copies this test assembly into a temporary
 * Plugins/Prueba folder, writes a Plugins.json that lists it, and makes that folder the process's
 * current directory until Dispose. Its Iniciar starts one of the startups on an in-memory
 * TestServer host, and Token signs JWTs that match or break the Jwt configuration.
 */
using System.Globalization;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Kernel.API;
using Kernel.Core;
using Kernel.Plugins;
using Kernel.Plugins.Events;
using Kernel.WebAPI;
using Kernel.WebApp;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Kernel.Tests;

/// <summary>
/// Plugin de prueba. En la Web API publica /Prueba/Saludar, /Prueba/Privado, que pide el permiso 1, /Prueba/Usuario,
/// /Prueba/Anotar y /Prueba/Cultura; en la aplicación web tiene el filtro y la acción que llaman a esos servicios, y
/// un menú. El filtro Instancia devuelve el propio plugin.
/// </summary>
public class PluginPrueba(API.Services kernelAPI, string pluginPath) : PluginModuleBase<PluginPrueba>(kernelAPI, pluginPath, "Prueba")
{
    protected override void SetupEvents()
    {
        Actions.Add(this.CreateAction("Saludado", args => ((List<string>)args[0]).Add("Hola")));
        Filters.Add(this.CreateFilter<string>("Saludo", args => "Hola " + args[0], serializeResult: false));
        Filters.Add(this.CreateFilter<IPluginModule>("Instancia", args => this, serializeResult: false));
        // With no arguments Saludar answers "Hola mundo"; the tests rely on this both for the menu
        // call and for a Get without a session.
        PluginWebServices.Add(this.CreateFilterAndWebService<string>("Saludar", args => "Hola " + (args.Length > 0 ? args[0] : "mundo")));
        // Privado needs permission 1, and with the sign-in stub no user has it, so calls get 401.
        PluginWebServices.Add(this.CreateFilterAndWebService<string>("Privado", args => "Secreto", permissionId: 1));
        PluginWebServices.Add(this.CreateFilterAndWebService<string>("Usuario", args => APIServices.ApplicationServices.GetRequiredService<IHttpContextAccessor>().HttpContext.User.Identity?.Name));
        // The tests call Cultura without any token and still get the culture name back.
        PluginWebServices.Add(this.CreateFilterAndWebService<string>("Cultura", args => CultureInfo.CurrentCulture.Name, permissionId: -1));
        // The filter PruebaSaludar calls the backend's Prueba/Saludar. Callers pass the session
        // token first and then the service arguments.
        Filters.Add(this.CreateFilterWebAPIService<string>("Prueba", "Saludar", 1, "PruebaSaludar", null));
        MenuInfos.Add(this.CreateMenuInfo("Prueba", "Saludar", 1, "PruebaSaludar", "Saludar", 1, null));
        // Anotar writes "Hola" to the path in its first argument. The action PruebaAnotar below
        // reaches it through the web API.
        PluginWebServices.Add(this.CreateActionAndWebService(new ModuleService("Prueba", "Anotar"), args => File.WriteAllText((string)args[0], "Hola")));
        Actions.Add(this.CreateActionWebAPIService("Prueba", "Anotar", -1, "PruebaAnotar", null));
    }

    protected override bool InstallPlugin() => true;

    protected override void UninstallPlugin() { }
}

public class StartupPrueba(IConfiguration configuration) : StartupWebAPI<StartupPrueba>(configuration);

/// <summary>
/// The tests that need JWT checks, permissions or the user store start this startup; the others use
/// StartupPrueba.
/// </summary>
public class StartupSegura(IConfiguration configuration) : StartupWebAPI<StartupSegura>(configuration), IAuthorizeHandler, IListenerHandler;

/// <summary>
/// Aplicación web mínima sobre el kernel: llama a los servicios web del backend.
/// </summary>
public class StartupWebApp(IConfiguration configuration) : Startup<StartupWebApp>(configuration), IKernelWebApp, IHttpClientErrorPolicy
{
    /// <summary>
    /// The web app resolves its own PluginsManagerWebApp in place of the base manager.
    /// </summary>
    protected override PluginsManager PluginsManager => ApplicationServices.GetRequiredService<PluginsManagerWebApp>();

    public void ConfigureServices(IServiceCollection services)
    {
        ServiceCollection = services;
        services.AddKernelWebAppServices(this).AddControllers();
    }

    public void Configure(IApplicationBuilder app, ILogger<StartupWebApp> logger, API.Services kernelAPI)
    {
        (Logger, KernelAPI, ApplicationServices) = (logger, kernelAPI, app.ApplicationServices);
        StartApplication(app);
    }
}

/// <summary>
/// Carpeta temporal con el plugin de prueba en Plugins/Prueba y un Plugins.json; es el directorio
/// actual hasta Dispose.
/// </summary>
sealed class Entorno : IDisposable
{
    /// <summary>
    /// HMAC-SHA256 keys shorter than 256 bits are refused by Microsoft.IdentityModel, so the secret
    /// must be at least 32 UTF-8 bytes long.
    /// </summary>
    public const string Secreto = "secreto de prueba de treinta y dos bytes o más";
    public static readonly string Nombre = typeof(PluginPrueba).FullName;
    /// <summary>
    /// Token's defaults use this secret, "kernel" and "app", so a default token passes validation
    /// under this configuration.
    /// </summary>
    public static readonly Dictionary<string, string> Jwt = new()
    {
        ["JWT:Secret"] = Secreto,
        ["JWT:ValidIssuers:0"] = "kernel",
        ["JWT:ValidAudiences:0"] = "app"
    };

    /// <summary>
    /// The current directory is captured when the object is created, before the constructor changes
    /// it, so that Dispose can restore it.
    /// </summary>
    private readonly string _anterior = Directory.GetCurrentDirectory();

    public string Carpeta { get; } = Directory.CreateTempSubdirectory("kernel").FullName;

    public string Plugin => Path.Combine(Carpeta, "Plugins", "Prueba", "Kernel.Tests.dll");

    /// <summary>
    /// With listado false the Plugins array is empty. The atributos text is inserted as raw JSON.
    /// </summary>
    public Entorno(bool listado = true, bool instalado = true, string atributos = "[]")
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Plugin));
        File.Copy(typeof(PluginPrueba).Assembly.Location, Plugin);
        EscribirPluginsJson(listado ? Entrada(instalado, atributos) : "");
        // The directory is switched last. Plugins.json is then found by its relative name, and
        // tests read it that way too.
        Directory.SetCurrentDirectory(Carpeta);
    }

    /// <summary>
    /// The path goes through JsonSerializer so that backslashes and quotes are escaped, while
    /// atributos is inserted unescaped. Entrada(false) yields "IsInstalled":false.
    /// </summary>
    public string Entrada(bool instalado, string atributos = "[]") =>
        $$"""{"PluginName":"{{Nombre}}","PluginPath":{{JsonSerializer.Serialize(Plugin)}},"IsInstalled":{{(instalado ? "true" : "false")}},"PluginEventAttributes":{{atributos}}}""";

    /// <summary>
    /// entradas is a comma-separated list of Entrada texts, or "" for an empty list.
    /// </summary>
    public void EscribirPluginsJson(string entradas, string archivo = "Plugins.json") =>
        File.WriteAllText(Path.Combine(Carpeta, archivo), $$"""{"Plugins":[{{entradas}}]}""");

    /// <summary>
    /// The file is read anew on each call, so this returns what the running program last saved.
    /// </summary>
    public JsonElement Guardados() =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(Carpeta, "Plugins.json"))).RootElement.GetProperty("Plugins");

    /// <summary>
    /// The host is started but not owned: the caller must dispose it before Entorno.
    /// </summary>
    public Task<IHost> Iniciar<TStartup>(Dictionary<string, string> configuracion = null, Action<IServiceCollection> servicios = null) where TStartup : class =>
        new HostBuilder()
            .ConfigureAppConfiguration(x => x.AddInMemoryCollection(configuracion ?? []))
            .ConfigureWebHost(web => web.UseTestServer().UseStartup<TStartup>().ConfigureServices(servicios ?? (_ => { })))
            .StartAsync();

    /// <summary>
    /// Each token names the user "ana" and expires after five minutes. Changing any one of the
    /// three arguments gives a token that the Jwt configuration rejects.
    /// </summary>
    public static string Token(string secreto = Secreto, string emisor = "kernel", string audiencia = "app") =>
        new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity([new Claim(ClaimTypes.Name, "ana")]),
            Issuer = emisor,
            Audience = audiencia,
            Expires = DateTime.UtcNow.AddMinutes(5),
            SigningCredentials = new(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(secreto)), SecurityAlgorithms.HmacSha256)
        });

    public void Dispose()
    {
        // The directory is restored first, because on Windows a folder that is the current
        // directory cannot be deleted.
        Directory.SetCurrentDirectory(_anterior);
        Directory.Delete(Carpeta, true);
    }
}
