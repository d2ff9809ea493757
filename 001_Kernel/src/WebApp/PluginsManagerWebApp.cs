using Kernel.API;
using Kernel.Core;
using Kernel.ErrorHandler;
using Kernel.Plugins.Events;

namespace Kernel.WebApp;

/// <summary>
/// Administrador de plugins de la aplicación web: guarda los menús que agregan los plugins y llama
/// a los servicios web del backend por <see cref="HttpClientServices"/>.
/// </summary>
public class PluginsManagerWebApp(IConfiguration configuration, IKernelApp kernelApp, ILogger<PluginsManager> logger)
    : PluginsManager(configuration, kernelApp, logger), IHttpClientErrorPolicy
{
    private readonly ConcurrentDictionary<ModuleService, MenuInfo> _menuInfos = new();

    public IEnumerable<MenuInfo> MenuInfos => _menuInfos.Values.OrderBy(x => x.Position);

    /// <summary>
    /// Un menú con el mismo módulo y servicio reemplaza al anterior.
    /// </summary>
    public void AddMenu(MenuInfo menuInfo)
    {
        if (menuInfo == null)
            throw new KernelException(null, KernelModules.WebApp, KernelErrors.AddMenu);

        Logger.LogInformation("AddMenu para {ModuleService}: {Text}", menuInfo.ModuleService, menuInfo.Text);
        _menuInfos[menuInfo.ModuleService] = menuInfo;
    }

    /// <summary>
    /// Ejecuta la acción "Módulo/Servicio" en el backend con el token del usuario.
    /// </summary>
    public T WepAPICallback<T>(string tokenGuid, string action, object[] args)
    {
        using var scope = KernelApp.ApplicationServices.CreateScope();
        return scope.ServiceProvider.GetRequiredService<HttpClientServices>().WepAPICallback<T>(tokenGuid, action, args);
    }
}
