using Kernel.Core;
using Kernel.Core.Security;
using Kernel.ErrorHandler;
using Kernel.Plugins;
using Kernel.Plugins.Events;
using Kernel.WebApp;
using Kernel.WebAPI;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;

namespace Kernel.API;

/// <summary>
/// Es la clase que se pasa a las APIs. Ofrece toda la API de modo que expone las funciones de las clases que las tienen detrás.
/// Sobre todo el accionador de los hooks, que requiere que conozca PluginsManager
/// </summary>
public class Services
{
    private readonly PluginsManager _pluginsManager;
    private readonly PluginsManagerWebApp? _pluginsManagerWebApp;
    private readonly PluginsManagerWebAPI? _pluginsManagerWebAPI;
    private readonly IKernelApp _kernelApp;
    private readonly ILogger<Services> _logger;

    public IConfiguration Configuration => _kernelApp.Configuration;

    public IServiceProvider ApplicationServices => _kernelApp.ApplicationServices;

    public IServiceCollection ServiceCollection => _kernelApp.ServiceCollection;

    public bool IsWebApp => _pluginsManagerWebApp != null;

    public bool IsWebAPI => _pluginsManagerWebAPI != null;

    public Services(PluginsManager pluginsManager, IKernelApp kernelApp, ILogger<Services> logger)
    {
        _pluginsManager = pluginsManager;
        // At most one of these casts is non-null, and that one decides IsWebApp or IsWebAPI.
        _pluginsManagerWebApp = pluginsManager as PluginsManagerWebApp;
        _pluginsManagerWebAPI = pluginsManager as PluginsManagerWebAPI;
        _kernelApp = kernelApp;
        _logger = logger;
    }

    /// <summary>
    /// Crea un nuevo evento de acción
    /// </summary>
    /// <param name="fullEventName"></param>
    public void CreateAction(string fullEventName)
    {
        _pluginsManager.CreateAction(fullEventName);
    }
    /// <summary>
    /// Crea un nuevo evento para filtrar contenido
    /// </summary>
    /// <param name="fullEventName"></param>
    public void CreateFilter(string fullEventName)
    {
        _pluginsManager.CreateFilter(fullEventName);
    }
    /// <summary>
    /// Elimina un evento
    /// </summary>
    /// <param name="fullEventName">Nombre completo del plugin. Ver Plugins.Events.Event.FullEventName</param>
    public void RemoveAction(string fullEventName)
    {
        _pluginsManager.RemoveAction(fullEventName);
    }
    /// <summary>
    /// Elimina el evento para filtrar
    /// </summary>
    /// <param name="fullEventName"></param>
    public void RemoveFilter(string fullEventName)
    {
        _pluginsManager.RemoveFilter(fullEventName);
    }
    /// <summary>
    /// Añade una acción a un evento
    /// </summary>
    /// <param name="pluginCore"></param>
    /// <param name="pluginModuleName"></param>
    /// <param name="eventName"></param>
    /// <param name="action"></param>
    /// <param name="priority"></param>
    public void AddAction(IPluginModule pluginCore, string pluginModuleName, string eventName, ActionCallback action, int priority = 10)
    {
        _pluginsManager.AddAction(pluginCore, pluginModuleName, eventName, action, priority);
    }

    /// <summary>
    /// Añade una acción a un evento
    /// </summary>
    /// <param name="pluginCore"></param>
    /// <param name="pluginAction"></param>
    public void AddAction(IPluginModule pluginCore, Plugins.Events.Action pluginAction)
    {
        _pluginsManager.AddAction(pluginCore, pluginAction);
    }

    /// <summary>
    /// Añade varias acciones
    /// </summary>
    /// <param name="pluginCore"></param>
    /// <param name="actions"></param>
    public void AddActions(IPluginModule pluginCore, IEnumerable<Plugins.Events.Action> actions)
    {
        _pluginsManager.AddActions(pluginCore, actions);
    }

    /// <summary>
    /// Añade un filtro a un evento
    /// </summary>
    /// <param name="pluginCore"></param>
    /// <param name="pluginModuleName"></param>
    /// <param name="eventName"></param>
    /// <param name="filter"></param>
    /// <param name="priority"></param>
    /// <param name="serialize"></param>
    public void AddFilter<T>(IPluginModule pluginCore, [DisallowNull] string pluginModuleName, [DisallowNull] string eventName, FilterCallback<T> filter, int priority = 10, bool serialize = true)
    {
        _pluginsManager.AddFilter<T>(pluginCore, pluginModuleName, eventName, filter, priority, serialize);
    }

    /// <summary>
    /// Añade un filtro a un evento.
    /// </summary>
    /// <param name="pluginCore"></param>
    /// <param name="pluginFilter"></param>
    public void AddFilter(IPluginModule pluginCore, IFilter pluginFilter)
    {
        _pluginsManager.AddFilter(pluginCore, pluginFilter);
    }

    /// <summary>
    /// Añade filtros a un evento.
    /// </summary>
    /// <param name="pluginCore"></param>
    /// <param name="filters"></param>
    public void AddFilters(IPluginModule pluginCore, IEnumerable<IFilter> filters)
    {
        _pluginsManager.AddFilters(pluginCore, filters);
    }

    /// <summary>
    /// Elimina una acción de un evento
    /// </summary>
    /// <param name="fullEventName">Nombre completo del plugin. Ver Plugins.Events.Event.FullEventName</param>
    /// <param name="action">Acción</param>
    public void DeleteAction(string fullEventName, Plugins.Events.Action action)
    {
        _pluginsManager.DeleteAction(fullEventName, action);
    }

    /// <summary>
    /// Elimina un filtro de un evento
    /// </summary>
    /// <param name="fullEventName">Nombre completo del plugin. Ver Plugins.Events.Event.FullEventName</param>
    /// <param name="filter">Filtro</param>
    public void DeleteFilter(string fullEventName, IFilter filter)
    {
        _pluginsManager.DeleteFilter(fullEventName, filter);
    }

    /// <summary>
    /// Ejecuta las acciones asociadas a un evento, pasándole opcionalmente los argumentos que se reciben en la ejecución de los plugins (si así fue diseñado)
    /// </summary>
    /// <param name="fullEventName">Nombre completo del plugin. Ver Plugins.Events.Event.FullEventName</param>
    /// <param name="args">Datos requeridos por la función al ser ejecutada</param>
    public void DoAction(string fullEventName, object[] args)
    {
        _pluginsManager.DoAction(fullEventName, args);
    }

    /// <summary>
    /// Ejecuta los filtros asociados a un evento, pasándole opcionalmente los argumentos que se reciben en la ejecución de los plugins (si así fue diseñado)
    /// </summary>
    /// <typeparam name="T">Tipo del resultado</typeparam>
    /// <param name="fullEventName">Nombre completo del plugin. Ver Plugins.Events.Event.FullEventName</param>
    /// <param name="args">Datos requeridos por la función al ser ejecutada</param>
    public T DoFilter<T>(string fullEventName, object[] args)
    {
        return _pluginsManager.DoFilter<T>(fullEventName, args);
    }

    /// <summary>
    /// Añade un servicio web a la WebAPI
    /// </summary>
    /// <param name="pluginWebService"></param>
    public void AddWebService(WebService pluginWebService)
    {
        _logger.LogInformation("AddWebService para {ModuleService}", pluginWebService.ModuleService);
        // Outside a web-API host the service is dropped silently; only the log line records the
        // attempt.
        if (_pluginsManagerWebAPI != null)
        {
            _pluginsManagerWebAPI.AddWebService(pluginWebService);
        }
    } // End of AddWebService

    /// <summary>
    /// Añade un enlace a los menús de la web
    /// </summary>
    /// <param name="menuInfo"></param>
    public void AddMenu(MenuInfo menuInfo)
    {
        // Outside a web-app host the menu is dropped silently.
        if (_pluginsManagerWebApp != null)
        {
            _pluginsManagerWebApp.AddMenu(menuInfo);
        }
    } // End of AddMenu

    /// <summary>
    /// Función para llamar al backend desde la webapp a través de un servicio web. 
    /// </summary>
    /// <param name="tokenGuid">Token del usuario que ejecuta la función</param>
    /// <param name="action">Path a la función siguiendo los criterios de WebApi</param>
    /// <param name="args">Datos de entrada a la función. Objetos serializables</param>
    /// <returns>El mismo dato que espera la función</returns>
    public T WepAPICallback<T>(string tokenGuid, string action, object[] args)
    {
        _logger.LogInformation("In WepAPICallback; action={action}; tokenGuid={tokenGuid}",
            action,
            tokenGuid);

        if (_pluginsManagerWebApp != null)
        {
            return _pluginsManagerWebApp.WepAPICallback<T>(tokenGuid, action, args);
        }
        else
        {
            // Only a web-app host can call the backend this way; any other host throws.
            throw new KernelException(null, KernelModules.API, KernelErrors.ServicesWepAPICallback);
        }
    } // End of WepAPICallback

    public MenuInfo FindMenu(string module, string service)
    {
        if (_pluginsManagerWebApp != null)
        {
            // Returns the first match on module and service, or null; a duplicate registration is
            // never reached.
            return _pluginsManagerWebApp.MenuInfos.FirstOrDefault(x => x.ModuleService.Module == module && x.ModuleService.Service == service);
        }
        else
        {
            // Throws outside a web-app host, and so does DoMenuEvent, which calls this method.
            throw new KernelException(null, KernelModules.API, KernelErrors.ServicesFindMenu);
        }
    } // End of FindMenu

    public IEvent? FindEvent(string pluginModuleName, string eventName, EventType eventType)
    {
        return _pluginsManager.FindEvent(pluginModuleName, eventName, eventType);
    } // End of FindEvent

    /// <summary>
    /// Ejecuta el evento asociado al menú de la web
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="module"></param>
    /// <param name="service"></param>
    /// <param name="loginToken"></param>
    /// <returns></returns>
    public T? DoMenuEvent<T>(string module, string service, LoginToken? loginToken)
    {
        var menu = FindMenu(module, service);
        if (menu != null)
        {
            var eventType = menu.EventType;
            var FullEventName = menu.FullEventName;
            _logger.LogInformation("Proccesing DoEvent; module {module}, service {service} for {fullName}, type {eventType}, guid {guid}",
                module,
                service,
                FullEventName,
                eventType,
                loginToken?.Guid);

            object[]? args = null;
            // The login token, when present, is the only argument; with no token the events
            // receive a null args array.
            if (loginToken != null) args = new object[] { loginToken };
            switch (eventType)
            {
                case EventType.Action:
                    DoAction(FullEventName, args);
                    break;
                case EventType.Filter:
                    return DoFilter<T>(FullEventName, args);
            }
        } // End of if
        // Actions, unknown menus and unhandled event types all return default.
        return default;
    } // End of DoMenuEvent

}
