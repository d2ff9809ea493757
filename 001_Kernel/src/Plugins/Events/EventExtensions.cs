using System.Diagnostics.CodeAnalysis;
using Kernel.WebAPI;
namespace Kernel.Plugins.Events;

/// <summary>
/// Extension methods for create <see cref="IEvent"/> instances.
/// </summary>
public static class EventExtensions
{
    /// <summary>
    /// Crear un <see cref="Plugins.Events.Action"/>.
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="eventName"></param>
    /// <param name="actionCallback"></param>
    /// <param name="priority"></param>
    public static Action CreateAction([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string eventName, ActionCallback actionCallback, int priority = 10) => 
        new(pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName, eventName, actionCallback, priority);

    /// <summary>
    /// Crear un <see cref="Filter{TResult}"/>.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pluginModule"></param>
    /// <param name="eventName"></param>
    /// <param name="filterCallback"></param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public static Filter<T> CreateFilter<T>([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string eventName, FilterCallback<T> filterCallback, int priority = 10, bool serializeResult = true) =>
        new(pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName, eventName, filterCallback, priority, serializeResult);

    #region Plugin Module Event Extensions

    /// <summary>
    /// Crear un <see cref="Plugins.Events.Filter{TResult}"/>.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pluginModule"></param>
    /// <param name="eventName"></param>
    /// <param name="filterCallback"></param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public static Filter<T> CreatePluginModuleFilter<T>([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string eventName, FilterCallback<T> filterCallback, int priority = 10, bool serializeResult = true) =>
        CreateFilter(pluginModule, eventName, filterCallback, priority, serializeResult);
    #endregion

    #region Web Service Extensions

    /// <summary>
    /// Crea un servicio web que no envía filtros.<br/>
    /// <see cref="Kernel.WebAPI.PluginsManagerWebAPI.ExecuteService(string, Kernel.Plugins.Events.IWebRequestData, Kernel.Plugins.Events.IWebAPIContext)"/>
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="module"></param>
    /// <param name="service"></param>
    /// <param name="permissionId"></param>
    /// <param name="eventName"></param>
    public static WebService CreateWebService([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string module, [DisallowNull] string service, int permissionId, [DisallowNull] string eventName) =>
        CreateWebService(pluginModule, new ModuleService(module, service, permissionId, eventName));

    /// <summary>
    /// Crea un servicio web que no envía filtros.<br/>
    /// <see cref="Kernel.WebAPI.PluginsManagerWebAPI.ExecuteService(string, Kernel.Plugins.Events.IWebRequestData, Kernel.Plugins.Events.IWebAPIContext)"/>
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="moduleService"></param>
    public static WebService CreateWebService([DisallowNull] this IPluginModule pluginModule, [DisallowNull] ModuleService moduleService)
    {
        // Web-service creators run only when APIServices is absent or reports IsWebAPI; otherwise
        // they return null, so callers must handle a null WebService.
        if (pluginModule.APIServices?.IsWebAPI ?? true)
        {
            // An IPluginExtension registers under its PluginModuleName rather than PluginName, so
            // the lookup below matches the name the event was created with.
            var pluginModuleName = pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName;  
            // The filter is looked up by event name and owning module name; this method registers
            // nothing itself, so a filter must already exist for the lookup to find one.
            return new WebService(moduleService, pluginModule.FindFilter(moduleService.EventName, pluginModuleName));
        }
        return null;
    }

    /// <summary>
    /// Crea un servicio web.<br/>
    /// <see cref="Kernel.WebAPI.PluginsManagerWebAPI.ExecuteService(string, Kernel.Plugins.Events.IWebRequestData, Kernel.Plugins.Events.IWebAPIContext)"/>
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="moduleService"></param>
    /// <param name="actionCallback">Se ejecuta al llamar <see cref="PluginsManagerWebAPI.ExecuteService(string, IWebRequestData, IWebAPIContext)"/></param>
    /// <param name="priority"></param>
    public static WebService CreateActionAndWebService([DisallowNull] this IPluginModule pluginModule, [DisallowNull] ModuleService moduleService, ActionCallback actionCallback, int priority = 10)
    {
        // Same gate as the other web-service creators: a null APIServices counts as a web API
        // host.
        if (pluginModule.APIServices?.IsWebAPI ?? true)
        {
            // The action is added before the filter lookup below; if Actions is null, the action
            // is silently not registered but the WebService is still returned.
            pluginModule.Actions?.Add(pluginModule.CreateAction(moduleService.EventName, actionCallback, priority));
            var pluginModuleName = pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName;
            // The WebService carries the action just added under this event name.
            return new WebService(moduleService, pluginModule.FindAction(moduleService.EventName, pluginModuleName));
        }
        return null;
    }

    /// <summary>
    /// Crea un filtro de servicio web.<br/>
    /// <see cref="Kernel.WebAPI.PluginsManagerWebAPI.ExecuteFilter(string, Kernel.Plugins.Events.IWebRequestData, Kernel.Plugins.Events.IWebAPIContext, object[])"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pluginModule"></param>
    /// <param name="filterCallback"></param>
    /// <param name="service"></param>
    /// <param name="permissionId"></param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public static WebServiceFilter<T> CreateWebServiceFilter<T>([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string service, FilterCallback<T> filterCallback, int permissionId = -1, int priority = 10, bool serializeResult = true)
    {
        // The ModuleService is built from pluginModule.Module with EventName defaulting to module
        // + service; permissionId -1 means no permission check.
        if (pluginModule.APIServices?.IsWebAPI ?? true)
            return new WebServiceFilter<T>(new ModuleService(pluginModule.Module, service, permissionId), pluginModule.ModuleName, filterCallback, priority, serializeResult);
        return null;
    }

    /// <summary>
    /// Crea un filtro y un servicio web.<br/>
    /// <see cref="Kernel.WebAPI.PluginsManagerWebAPI.ExecuteFilter(string, Kernel.Plugins.Events.IWebRequestData, Kernel.Plugins.Events.IWebAPIContext, object[])"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pluginModule"></param>
    /// <param name="service">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="filterCallback">Si es <see langword="null"/> se va a invocar la API</param>
    /// <param name="permissionId">Si es diferente de <see langword="null"/> se va a chequear que el cliente tenga ese permiso</param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public static WebService CreateFilterAndWebService<T>([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string service, FilterCallback<T> filterCallback, int permissionId = -1, int priority = 10, bool serializeResult = true) =>
        CreateFilterAndWebService(pluginModule, new ModuleService(pluginModule.Module, service, permissionId), filterCallback, priority, serializeResult);

    /// <summary>
    /// Crea un filtro y un servicio web.<br/>
    /// <see cref="Kernel.WebAPI.PluginsManagerWebAPI.ExecuteFilter(string, Kernel.Plugins.Events.IWebRequestData, Kernel.Plugins.Events.IWebAPIContext, object[])"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pluginModule"></param>
    /// <param name="moduleService">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="filterCallback">Si es <see langword="null"/> se va a invocar la API</param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public static WebService CreateFilterAndWebService<T>([DisallowNull] this IPluginModule pluginModule, [DisallowNull] ModuleService moduleService, FilterCallback<T> filterCallback, int priority = 10, bool serializeResult = true)
    {
        // The filter is registered first so that FindFilter below can return it; reversing the two
        // steps would pair the service with a missing or older filter.
        if (pluginModule.APIServices?.IsWebAPI ?? true)
        {
            // If Filters is null the filter is dropped, and the WebService then gets whatever
            // FindFilter returns.
            pluginModule.Filters?.Add(pluginModule.CreateFilter(moduleService.EventName, filterCallback, priority, serializeResult));
            var pluginModuleName = pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName;
            return new WebService(moduleService, pluginModule.FindFilter(moduleService.EventName, pluginModuleName));
        }
        return null;
    }
    #endregion

    #region Kernel WEB API Event Extensions

    /// <summary>
    /// Se utiliza para escribir los Action en tiempo de ejecución en el Kernel WEB API.
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="module">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="service">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="permissionId">Si es diferente de <see langword="null"/> se va a chequear que el cliente tenga ese permiso</param>
    /// <param name="eventName"></param>
    /// <param name="actionCallback">Si es <see langword="null"/> se va a invocar la API</param>
    /// <param name="priority"></param>
    public static ActionWebAPIService CreateActionWebAPIService([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string module, [DisallowNull] string service, int permissionId, [DisallowNull] string eventName, ActionCallback actionCallback, int priority = 10) =>
        CreateActionWebAPIService(pluginModule, new ModuleService(module, service, permissionId, eventName), actionCallback, priority);

    /// <summary>
    /// Se utiliza para escribir los Action en tiempo de ejecución en el Kernel WEB API.
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="moduleService">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="actionCallback">Si es <see langword="null"/> se va a invocar la API</param>
    /// <param name="priority"></param>
    public static ActionWebAPIService CreateActionWebAPIService([DisallowNull] this IPluginModule pluginModule, [DisallowNull] ModuleService moduleService, ActionCallback actionCallback, int priority = 10)
    {
        // The Kernel WEB API creators are gated on IsWebApp instead of IsWebAPI, so they run on
        // the web-app side; a null APIServices also passes.
        if (pluginModule.APIServices?.IsWebApp ?? true)
        {
            var pluginModuleName = pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName;
            // APIServices may be null here when the gate passed on a null value.
            return new ActionWebAPIService(pluginModule.APIServices, moduleService, pluginModuleName, actionCallback, priority);
        }
        return null;
    }

    /// <summary>
    /// Se utiliza para escribir los Filter en tiempo de ejecución en el Kernel WEB API.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pluginModule"></param>
    /// <param name="module">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="service">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="permissionId">Si es diferente de <see langword="null"/> se va a chequear que el cliente tenga ese permiso</param>
    /// <param name="eventName"></param>
    /// <param name="filterCallback">Si es <see langword="null"/> se va a invocar la API</param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public static FilterWebAPIService<T> CreateFilterWebAPIService<T>([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string module, [DisallowNull] string service, int permissionId, [DisallowNull] string eventName, FilterCallback<T> filterCallback, int priority = 10, bool serializeResult = true) =>
    CreateFilterWebAPIService(pluginModule, new ModuleService(module, service, permissionId, eventName), filterCallback, priority, serializeResult);

    /// <summary>
    /// Se utiliza para escribir los Filter en tiempo de ejecución en el Kernel WEB API.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pluginModule"></param>
    /// <param name="moduleService">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="filterCallback">Si es <see langword="null"/> se va a invocar la API</param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public static FilterWebAPIService<T> CreateFilterWebAPIService<T>([DisallowNull] this IPluginModule pluginModule, [DisallowNull] ModuleService moduleService, FilterCallback<T> filterCallback, int priority = 10, bool serializeResult = true)
    {
        // Same IsWebApp gate; the resulting filter calls the remote API through APIServices, which
        // is null when the gate passed on a null value.
        if (pluginModule.APIServices?.IsWebApp ?? true)
        {
            var pluginModuleName = pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName;
            // A null filterCallback makes the filter invoke the remote API instead of local code.
            return new FilterWebAPIService<T>(pluginModule.APIServices, moduleService, pluginModuleName, filterCallback, priority, serializeResult);
        }
        return null;
    }

    /// <summary>
    /// Se utiliza para escribir los Menu en tiempo de ejecución en el Kernel WEB API.
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="module"></param>
    /// <param name="service"></param>
    /// <param name="permissionId"></param>
    /// <param name="eventName"></param>
    /// <param name="text"></param>
    /// <param name="position"></param>
    /// <param name="classInfo"></param>
    public static Kernel.WebApp.MenuInfo CreateMenuInfo([DisallowNull] this IPluginModule pluginModule, [DisallowNull] string module, [DisallowNull] string service, int permissionId, [DisallowNull] string eventName, [DisallowNull] string text, double position, string classInfo) =>
        CreateMenuInfo(pluginModule, new ModuleService(module, service, permissionId, eventName), text, position, classInfo);

    /// <summary>
    /// Se utiliza para escribir los Menu en tiempo de ejecución en el Kernel WEB API.
    /// </summary>
    /// <param name="pluginModule"></param>
    /// <param name="moduleService">Para acceder al servicio usar /{module}/{service}</param>
    /// <param name="text"></param>
    /// <param name="position"></param>
    /// <param name="classInfo"></param>
    public static Kernel.WebApp.MenuInfo CreateMenuInfo([DisallowNull] this IPluginModule pluginModule, [DisallowNull] ModuleService moduleService, [DisallowNull] string text, double position, string classInfo)
    {
        // Menu entries are created only on the web-app side, or when APIServices is absent;
        // otherwise null is returned.
        if (pluginModule.APIServices?.IsWebApp ?? true)
        {
            var pluginModuleName = pluginModule is IPluginExtension pluginExtension ? pluginExtension.PluginModuleName : pluginModule.PluginName;
            return new Kernel.WebApp.MenuInfo(moduleService, pluginModule.FindFilter(moduleService.EventName, pluginModuleName), text, position, classInfo);
        }
        return null; 
    }
    #endregion
}
