/*
 * Runs the plugin kernel end to end in Entorno's temporary folders: loading and reloading plugins
 * from Plugins.json, removing services, and installing, deactivating, activating and uninstalling
 * through Plugins.Services. It also covers picking up edits to the file, event priorities, Web API
 * calls checked by JWT, the user store on the sign-in stub, security connections, and a web app
 * whose HTTP clients reach a backend on another TestServer.
 */
using System.Data;
using System.Net.Http.Json;
using Kernel.API;
using Kernel.Core;
using Kernel.Core.Security;
using Kernel.Plugins;
using Kernel.Plugins.Events;
using Kernel.WebApp;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging.Abstractions;
using NE.Seguridad.Servicios.Security;
using static Kernel.Tests.Entorno;
using Action = Kernel.Plugins.Events.Action;

namespace Kernel.Tests;

public class PluginsManagerTests
{
    [Fact]
    public async Task StartPlugins_InstalaYActivaElPluginDePluginsJson()
    {
        using var entorno = new Entorno();
        using var host = await entorno.Iniciar<StartupPrueba>();
        var api = host.Services.GetRequiredService<API.Services>();

        // Saludo puts "Hola " in front of its first argument, and Saludado appends "Hola" to the
        // list passed to it.
        Assert.Equal("Hola Ana", api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));
        var saludos = new List<string>();
        api.DoAction(Nombre + ".Saludado", [saludos]);
        Assert.Equal(["Hola"], saludos);

        // El manifiesto del plugin, generado en el primer inicio, pasa sus eventos a Plugins.json.
        var guardado = entorno.Guardados()[0];
        Assert.True(guardado.GetProperty("IsInstalled").GetBoolean());
        Assert.True(guardado.GetProperty("IsActivated").GetBoolean());
        Assert.Contains(guardado.GetProperty("PluginEventAttributes").EnumerateArray(), x => x.GetProperty("FullEventName").GetString() == Nombre + ".Saludo");
    }

    [Fact]
    public async Task StartPlugins_DeNuevoLiberaLosPluginsQueReemplaza()
    {
        using var entorno = new Entorno();
        using var host = await entorno.Iniciar<StartupPrueba>();
        var api = host.Services.GetRequiredService<API.Services>();
        // Instancia returns the plugin object itself, which makes it a handle on the instance that
        // is live.
        var anterior = api.DoFilter<IPluginModule>(Nombre + ".Instancia", []);

        host.Services.GetRequiredService<PluginsManager>().StartPlugins();

        Assert.NotSame(anterior, api.DoFilter<IPluginModule>(Nombre + ".Instancia", []));
        // Starting the plugins again replaces the instance. The old one is deactivated and its
        // filters are cleared, not just hidden.
        Assert.False(anterior.IsActivated);
        Assert.Empty(anterior.Filters);
    }

    [Fact]
    public void RemoveServices_QuitaElServicioRegistradoQueDescribeOtroDescriptor()
    {
        var servicios = new ServiceCollection().AddScoped<IPluginModule, PluginPrueba>();

        // The descriptor is a new object, so the removal matches on the service it describes, not
        // on the reference.
        servicios.RemoveServices([ServiceDescriptor.Scoped(typeof(IPluginModule), typeof(PluginPrueba))]);

        Assert.Empty(servicios);
    }

    [Fact]
    public async Task AdministracionDePlugins_InstalaDesactivaActivaYDesinstala()
    {
        using var entorno = new Entorno(listado: false);
        // The manifest is placed under Properties beside the copied assembly, with a PluginPath
        // relative to it.
        Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(entorno.Plugin), "Properties"));
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(entorno.Plugin), "Properties", Nombre + ".Manifest.json"),
            $$"""{"PluginName":"{{Nombre}}","PluginPath":"Kernel.Tests.dll"}""");
        entorno.EscribirPluginsJson(entorno.Entrada(false), "Lista.json");
        // With PluginsPath set, installation copies the plugin to
        // Instalados/Kernel.Tests/Kernel.Tests.dll, and Plugins.json records that absolute path.
        using var host = await entorno.Iniciar<StartupPrueba>(new() { ["PluginsPath"] = Path.Combine(entorno.Carpeta, "Instalados") });
        var api = host.Services.GetRequiredService<API.Services>();
        var servicios = host.Services.GetRequiredService<IKernelApp>().ServiceCollection;
        using var scope = host.Services.CreateScope();
        var administrador = scope.ServiceProvider.GetRequiredService<Plugins.Services>();
        var instalado = Path.Combine(entorno.Carpeta, "Instalados", "Kernel.Tests", "Kernel.Tests.dll");
        (string, bool, bool) Guardado() => entorno.Guardados().EnumerateArray()
            .Select(x => (x.GetProperty("PluginPath").GetString(), x.GetProperty("IsInstalled").GetBoolean(), x.GetProperty("IsActivated").GetBoolean())).Single();

        administrador.InstallPlugins(Path.Combine(entorno.Carpeta, "Lista.json"));
        Assert.True(File.Exists(instalado));
        Assert.Equal((instalado, true, true), Guardado());
        Assert.Equal("Hola Ana", api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));
        Assert.Contains(servicios, x => x.ImplementationType?.FullName == Nombre);

        Assert.True(administrador.Deactivate(Nombre));
        Assert.Equal((instalado, true, false), Guardado());
        // While the plugin is deactivated, its filter finds nothing and DoFilter returns the
        // default for string, null.
        Assert.Null(api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));

        Assert.True(administrador.Activate(Nombre));
        Assert.Equal((instalado, true, true), Guardado());
        Assert.Equal("Hola Ana", api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));

        // Uninstalling deletes the installed folder, drops the entry from Plugins.json, and
        // removes the plugin's service from the collection.
        administrador.Uninstall(Nombre);
        Assert.False(Directory.Exists(Path.GetDirectoryName(instalado)));
        Assert.Empty(entorno.Guardados().EnumerateArray());
        Assert.Null(api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));
        Assert.DoesNotContain(servicios, x => x.ImplementationType?.FullName == Nombre);
    }

    [Fact]
    public async Task PluginsJson_ElProgramaTomaUnCambioDelArchivo()
    {
        using var entorno = new Entorno(instalado: false);
        using var host = await entorno.Iniciar<StartupPrueba>();
        var api = host.Services.GetRequiredService<API.Services>();
        Assert.Null(api.FindEvent(Nombre, "Saludo", EventType.Filter));

        // The program rewrites the file after loading it. The loop waits up to 10 s for
        // "IsActivated": true, written in the program's own indented form, before calling the
        // filter.
        entorno.EscribirPluginsJson(entorno.Entrada(true));
        for (var i = 0; i < 100 && !File.ReadAllText("Plugins.json").Contains("\"IsActivated\": true"); i++)
            await Task.Delay(100);

        Assert.Equal("Hola Ana", api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));
    }

    [Fact]
    public async Task Eventos_CorrenEnOrdenDePrioridadYPrevaleceLaDeLaConfiguracionDelPlugin()
    {
        // Plugins.json le pone prioridad 1 a la acción que el plugin agrega con 10.
        using var entorno = new Entorno(atributos: $$"""[{"FullEventName":"{{Nombre}}.Saludado","EventType":"Action","Priority":1}]""");
        using var host = await entorno.Iniciar<StartupPrueba>();
        var api = host.Services.GetRequiredService<API.Services>();
        var otro = new PluginPrueba(api, Path.Combine(entorno.Carpeta, "Otro.dll"));

        // The other plugin's action has priority 5. If the plugin's own 10 counted, "Adiós" would
        // come first; because Plugins.json sets 1, "Hola" runs before it.
        api.AddAction(otro, Nombre, "Saludado", args => ((List<string>)args[0]).Add("Adiós"), 5);
        var saludos = new List<string>();
        api.DoAction(Nombre + ".Saludado", [saludos]);
        Assert.Equal(["Hola", "Adiós"], saludos);

        // At priority 20 this filter runs after Saludo's 10, so "Hola Ana" becomes "HOLA ANA".
        api.AddFilter<string>(otro, Nombre, "Saludo", args => ((string)args[0]).ToUpper(), 20, false);
        Assert.Equal("HOLA ANA", api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));

        var nuevo = new Action("Prueba", "Nuevo", args => ((List<string>)args[0]).Add("Nuevo"));
        // The event name is created first, and the Action object is then added to it. FindEvent
        // returns that same object, and DeleteAction with it removes it.
        api.CreateAction("Prueba.Nuevo");
        api.AddAction(otro, nuevo);
        Assert.Same(nuevo, api.FindEvent("Prueba", "Nuevo", EventType.Action));
        api.DeleteAction("Prueba.Nuevo", nuevo);
        Assert.Null(api.FindEvent("Prueba", "Nuevo", EventType.Action));

        api.RemoveFilter(Nombre + ".Saludo");
        Assert.Null(api.FindEvent(Nombre, "Saludo", EventType.Filter));
        Assert.Null(api.DoFilter<string>(Nombre + ".Saludo", ["Ana"]));
        // With the filter gone, DoFilter returns the default of the type asked for: null for
        // string and 0 for int.
        Assert.Equal(0, api.DoFilter<int>(Nombre + ".Saludo", ["Ana"]));
    }

    [Theory]
    [InlineData(Secreto, "kernel", "app", "\"ana\"")]
    [InlineData("otro secreto de treinta y dos bytes o más", "kernel", "app", "null")]
    [InlineData(Secreto, "otro", "app", "null")]
    [InlineData(Secreto, "kernel", "otra", "null")]
    public async Task ServicioWeb_AtiendePorHttpConElJwtDelSecretoEmisorYAudienciaConfigurados(string secreto, string emisor, string audiencia, string usuario)
    {
        using var entorno = new Entorno();
        using var host = await entorno.Iniciar<StartupSegura>(Jwt);
        async Task<(int, string)> Llamar(string servicio)
        {
            // The header tells the service that the arguments are in the body, as a JSON array
            // inside Params.
            var peticion = new HttpRequestMessage(HttpMethod.Post, "/Prueba/" + servicio) { Content = JsonContent.Create(new { Params = "[\"Ana\"]" }) };
            peticion.Headers.Add("X-Parameters-In-Body", "true");
            peticion.Headers.Authorization = new("Bearer", Token(secreto, emisor, audiencia));
            using var resultado = await host.GetTestClient().SendAsync(peticion);
            return ((int)resultado.StatusCode, await resultado.Content.ReadAsStringAsync());
        }

        Assert.Equal((200, usuario), await Llamar("Usuario"));
        // El permiso 1 pide un usuario con esa operación; el inicio de sesión de aquí no conoce a nadie.
        Assert.Equal((401, "No autorizado"), await Llamar("Privado"));
    }

    [Fact]
    public async Task InicioDeSesion_ElAlmacenDeUsuariosRechazaAlUsuario()
    {
        using var entorno = new Entorno(listado: false);
        using var host = await entorno.Iniciar<StartupSegura>(Jwt);
        using var scope = host.Services.CreateScope();
        // No request is running, so an empty DefaultHttpContext fills the accessor for the
        // services in this scope.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();

        var usuarios = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();

        // The user store finds no one because the sign-in stub's CUsuario rejects every user.
        Assert.Null(await usuarios.FindByNameAsync("ana"));
        // El id es el del usuario de seguridad, el mismo en cada búsqueda.
        Assert.Equal("7", await usuarios.GetUserIdAsync(new ApplicationUser("ana", new NEUser { Id = 7 })));
    }

    [Fact]
    public void Seguridad_UnaConexionNuevaNoCierraLaQueOtraPeticionUsa()
    {
        // Without the environment variable, the local PostgreSQL that db/ sets up is used.
        var cadena = Environment.GetEnvironmentVariable("ConnectionStrings__DefaultConnection") ?? "Host=localhost;Database=cotizador;Username=cotizador;Password=cotizador";
        var configuracion = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["ConnectionStrings:SeguridadConnection"] = cadena }).Build();
        // CConexion.Proveedor is set only through asignarProveedor, so the calls below rely on
        // this constructor having set it.
        using var seguridad = new NEUserManager(configuracion, NullLogger<NEUserManager>.Instance, new HttpContextAccessor());
        using var primera = CConexion.Proveedor.Conexion();
        primera.Open();

        // Asking the provider for another connection must give a new one and leave the first open.
        using var segunda = CConexion.Proveedor.Conexion();

        Assert.Equal(ConnectionState.Open, primera.State);
    }

    [Fact]
    public async Task AplicacionWeb_LlamaAlServicioWebDelBackendYMuestraSuMenu()
    {
        using var backend = new Entorno();
        using var webAPI = await backend.Iniciar<StartupSegura>(Jwt);
        // The second Entorno makes its own folder the current directory. The using declarations
        // dispose in reverse order, so each Dispose restores the directory that was current before
        // it.
        using var web = new Entorno();
        using var webApp = await web.Iniciar<StartupWebApp>(new() { ["ServiceSettings:KernelWebAPIHost"] = "http://localhost/" },
            x => x.ConfigureHttpClientDefaults(b => b.ConfigurePrimaryHttpMessageHandler(() => webAPI.GetTestServer().CreateHandler())));
        var api = webApp.Services.GetRequiredService<API.Services>();
        var sesion = new LoginToken { Guid = Guid.NewGuid().ToString(), AccessToken = Token() };
        // This token's audience is "otra", so the backend rejects it.
        var vencida = new LoginToken { Guid = Guid.NewGuid().ToString(), AccessToken = Token(audiencia: "otra") };
        // TokensManager keeps the tokens by Guid, and the calls below pass only the Guid.
        webApp.Services.GetRequiredService<TokensManager>().AddToken(sesion);
        webApp.Services.GetRequiredService<TokensManager>().AddToken(vencida);

        Assert.Equal("Hola Ana", api.WepAPICallback<string>(sesion.Guid, "Prueba/Saludar", ["Ana"]));
        Assert.Equal("ana", api.WepAPICallback<string>(sesion.Guid, "Prueba/Usuario", []));
        // Get manda los argumentos en la cabecera y llegan al servicio como en el cuerpo; sin sesión va sin token.
        var cliente = webApp.Services.CreateScope().ServiceProvider.GetRequiredService<HttpClientServices>();
        // Saludar reads only its first argument, so the extra 7 is ignored.
        Assert.Equal("Hola Ana", cliente.Get<string>("Prueba/Saludar", ["Ana", 7], sesion.Guid));
        Assert.Equal("Hola mundo", cliente.Get<string>("Prueba/Saludar", null));
        Assert.Equal("Hola Ana", api.DoFilter<string>(Nombre + ".PruebaSaludar", [sesion, "Ana"]));
        Assert.Equal("Saludar", api.FindMenu("Prueba", "Saludar").Text);
        // The menu event calls Saludar with no arguments, hence "Hola mundo".
        Assert.Equal("Hola mundo", api.DoMenuEvent<string>("Prueba", "Saludar", sesion));
        api.DoAction(Nombre + ".PruebaAnotar", [sesion, Path.Combine(web.Carpeta, "Anotado.txt")]);
        // The backend wrote the file to the path given, which is the web app's folder, because
        // both run in this process.
        Assert.Equal("Hola", File.ReadAllText(Path.Combine(web.Carpeta, "Anotado.txt")));
        // El backend no acepta el token vencido, y un rechazo suyo da el valor por omisión; el chequeo de salud lo ve responder.
        Assert.Null(api.WepAPICallback<string>(vencida.Guid, "Prueba/Usuario", []));
        // Privado answers 401, which reaches the caller as null.
        Assert.Null(api.WepAPICallback<string>(sesion.Guid, "Prueba/Privado", ["Ana"]));
        Assert.IsType<PluginsManagerWebApp>(webApp.Services.GetRequiredService<API.IHttpClientErrorPolicy>());
        var salud = await webApp.Services.GetRequiredService<HealthCheckService>().CheckHealthAsync();
        // The health entry succeeds through the same TestServer handler.
        Assert.Equal(HealthStatus.Healthy, salud.Entries["KernelWebAPI"].Status);
        // La cookie de cultura rige la petición al servicio web.
        var cultura = new HttpRequestMessage(HttpMethod.Get, "/Prueba/Cultura");
        cultura.Headers.Add("Cookie", ".AspNetCore.Culture=c=en|uic=en");
        // The culture cookie carries c and uic, separated by |. The request has no token, and the
        // answer is the JSON string "en".
        Assert.Equal("\"en\"", await (await webAPI.GetTestClient().SendAsync(cultura)).Content.ReadAsStringAsync());
    }
}
