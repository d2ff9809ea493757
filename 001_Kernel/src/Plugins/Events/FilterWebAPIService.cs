using System.Text.Json;
using System.Diagnostics.CodeAnalysis;
using KernelAPI = Kernel.API.Services;

namespace Kernel.Plugins.Events;

/// <summary>
/// Define un evento de tipo <see cref="IPluginWebAppEventType.FilterWebApp"/>.
/// </summary>
/// <typeparam name="T"></typeparam>
public class FilterWebAPIService<T> : Filter<T>, IEventWebAPIService
{
    /// <summary>
    /// Null when the service was created with a null APIServices; InvokeFilter then fails on the
    /// first call.
    /// </summary>
    private readonly KernelAPI _kernelAPI;

    /// <summary>
    /// Define el modelo de servicio <see cref="PluginsManagerWebAPI.ExecuteService(string, IWebRequestData, IWebAPIContext)"/> o 
    /// <see cref="PluginsManagerWebAPI.ExecuteFilter{TResult}(string, IWebRequestData, IWebAPIContext, object[])"/>.
    /// </summary>

    public ModuleService ModuleService { get; }
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="kernelAPI"></param>
    /// <param name="pluginModuleName"></param>
    /// <param name="filterCallback"></param>
    /// <param name="priority"></param>
    /// <param name="moduleService"></param>
    /// <param name="serialize"></param>
    public FilterWebAPIService(KernelAPI kernelAPI, [DisallowNull] ModuleService moduleService, [DisallowNull] string pluginModuleName, FilterCallback<T> filterCallback, int priority = 10, bool serialize = true) : base(pluginModuleName, moduleService.EventName, filterCallback, priority, serialize)
    {
        _kernelAPI = kernelAPI;
        ModuleService = moduleService;
        // With no callback, the base filter's callback becomes the API call itself.
        if (filterCallback == null) FilterCallback = new FilterCallback<T>(InvokeFilter);
    }

    /// <inheritdoc cref="FilterWebAPIService{T}"/>
    /// <param name="kernelAPI"></param>
    /// <param name="moduleService"></param>
    /// <param name="filterCallback"></param>
    /// <param name="pluginEvent"></param>
    /// <param name="priority"></param>
    /// <param name="serializeResult"></param>
    public FilterWebAPIService(KernelAPI kernelAPI, [DisallowNull] ModuleService moduleService, FilterCallback<T> filterCallback, [DisallowNull] IEvent pluginEvent, int priority = 10, bool serializeResult = true) : this(kernelAPI, moduleService, pluginEvent.PluginModuleName, filterCallback, priority, serializeResult)
    {
    }

    /// <summary>
    /// Llama a la API para obtener los datos.
    /// </summary>
    /// <param name="args">Parámetros para enviar a la API</param>
    protected virtual T InvokeFilter(object[] args) => _kernelAPI.WepAPICallback<T>(TokenGuid, ModuleService, args);

    /// <inheritdoc/>
    public override object DoFilter(object[] args)
    {
        // With no local callback the API is called once, with the arguments received.
        if (FilterCallback.Equals(new FilterCallback<T>(InvokeFilter)))
            return base.DoFilter(args);
        // The local callback runs first and its result becomes the single argument sent to the
        // API.
        var newArgs = base.DoFilter(args);
        // For example, a result of 5 is sent as the JSON string "5" when SerializeResult is true.
        if (SerializeResult) newArgs = JsonSerializer.Serialize(newArgs);
        return InvokeFilter(new[] { newArgs });
    }
}
