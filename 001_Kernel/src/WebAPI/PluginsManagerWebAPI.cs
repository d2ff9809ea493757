using Kernel.Core;
using Kernel.ErrorHandler;
using Kernel.Plugins.Events;

namespace Kernel.WebAPI;

/// <summary>
/// Administrador de plugins de la Web API: además de los eventos guarda los servicios web que
/// agregan los plugins, uno por módulo y servicio.
/// </summary>
public class PluginsManagerWebAPI(IConfiguration configuration, IKernelApp kernelApp, ILogger<PluginsManager> logger)
    : PluginsManager(configuration, kernelApp, logger)
{
    private readonly ConcurrentDictionary<ModuleService, WebService> _webServices = new();

    public IEnumerable<WebService> WebServices => _webServices.Values;

    /// <summary>
    /// Un servicio con el mismo módulo y servicio reemplaza al anterior.
    /// </summary>
    public void AddWebService(WebService webService)
    {
        if (webService == null)
            throw new KernelException(null, KernelModules.WebAPI, KernelErrors.AddWebService);

        Logger.LogInformation("AddWebService para {ModuleService}; evento {FullEventName}", webService.ModuleService, webService.FullEventName);
        _webServices[webService.ModuleService] = webService;
    }

    /// <summary>
    /// Busca el servicio por módulo y servicio, sin distinguir mayúsculas; null si no existe.
    /// </summary>
    public WebService FindWebService(string module, string service) =>
        _webServices.Values.FirstOrDefault(x => string.Equals(x.ModuleService.Module, module, StringComparison.OrdinalIgnoreCase)
            && string.Equals(x.ModuleService.Service, service, StringComparison.OrdinalIgnoreCase));
}
