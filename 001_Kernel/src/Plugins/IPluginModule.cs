using Kernel.API;
using Kernel.Plugins.Events;
using Microsoft.Extensions.DependencyInjection;

namespace Kernel.Plugins;

// Notificación para que otros módulos cierren todas las referencias antes de eliminar un plugin. 
public delegate void PluginUninstalledEventHandler(IPluginModule plugin);
// Notificación para indicar que el plugin ha cambiado
public delegate void PluginChangedEventHandler(IPluginModule plugin);

/// <summary>
/// Each plugin keeps its own container in PluginServices alongside the services it adds to the
/// host.
/// </summary>
public interface IPluginModule : ISetup, IDisposable
{
    // Eventos para notificar cambios a los módulos de plugins que dependen de este plugin
    event PluginUninstalledEventHandler NotifyUninstalled;
    /// <summary>
    /// Dependent modules subscribe to these events; after NotifyUninstalled they must drop every
    /// reference to the plugin before it is removed.
    /// </summary>
    event PluginChangedEventHandler NotifyChanged;

    #region Metadata
    // nombre del plugin: Kernel.Core / Kernel.WebApp / etc
    string PluginName { get; }

    // tipo .NET del plugin
    Type Type { get; }

    // Ruta en disco del plugin
    string PluginPath { get; }

    // container del plugin para resolver sus dependencias internas (servicios que solo usa el propio plugin)
    IServiceProvider PluginServices { get; }

    // Accede a la API del kernel para que el plugin pueda usar Kernel.API.Services, como para:
    // - crear eventos
    // - engancharse a eventos
    API.Services APIServices { get; }

    #endregion

    #region Datos para enganchar acciones y filtros
    /// <summary>
    /// Sets, so adding the same action or filter object twice keeps one entry.
    /// </summary>
    HashSet<Plugins.Events.Action> Actions { get; }
    HashSet<IFilter> Filters { get; }
    #endregion

    #region Estado para el host
    // ¿El módulo se ha instalado en los plugins?
    bool IsInstalled { get; }
    // ¿El módulo ha sido activado?
    bool IsActivated { get; }
    // ¿Es una extensión?
    bool IsExtension { get; }

    string Module { get; }
    string ModuleName { get; }
    #endregion

    /// <summary>
    /// Adds the plugin's services to the host collection; RemoveServices must undo exactly what
    /// this adds.
    /// </summary>
    void ConfigureServices(IServiceCollection services);

    // Cada plugin es el que se debe encargar de quitar el servicio para así evitar 
    // tener que conocer la implementación
    void RemoveServices(IServiceCollection services);

    string GenerateManifiest();
    Plugins.Events.IEvent? FindAction(string eventName, string? pluginModuleName = null);
    IEvent? FindFilter(string eventName, string? pluginModuleName = null);
}
