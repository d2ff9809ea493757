using DevExpress.Blazor.Reporting;
using Infraestructura.Data;
using Infraestructura.Extensions;
using Kernel.WebAPI;
using PruebaConcepto.Services;
using TablasReferencia.Data;

namespace PruebaConcepto;

/// <summary>
/// La aplicación Blazor Server sobre los servicios y el pipeline del kernel, que inicia los plugins
/// de Plugins.json.
/// </summary>
public class Startup(IConfiguration configuration) : StartupWebAPI<Startup>(configuration)
{
    public override void ConfigureServices(IServiceCollection services)
    {
        base.ConfigureServices(services);
        services.AddRazorComponents().AddInteractiveServerComponents();
        services.AddDevExpressBlazorReporting();
        services.ConfigureDbContext<ValvitoDbContext>(Configuration);
        services.ConfigureDbContext<TablasReferenciaDbContext>(Configuration);
        // Guardan estado entre llamadas del circuito, así que uno por circuito.
        services.AddScoped<CotizadorService>();
        services.AddScoped<ValvitoService>();
    }

    public override void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger, Kernel.API.Services kernelAPIServices,
        PluginsManagerWebAPI pluginsManagerWebAPI, IHostApplicationLifetime applicationLifetime)
    {
        app.UseStaticFiles();
        base.Configure(app, env, logger, kernelAPIServices, pluginsManagerWebAPI, applicationLifetime);
        app.UseEndpoints(endpoints => endpoints.MapRazorComponents<App>().AddInteractiveServerRenderMode());
    }
}
