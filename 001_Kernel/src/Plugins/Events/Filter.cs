namespace Kernel.Plugins.Events;

/// <summary>
/// Define a filter event type by the <see cref="PluginsManager"/>.
/// </summary>
/// <typeparam name="T"></typeparam>
public class Filter<T> : Event, IFilter
{
    /// <summary>
    /// Serializa el resultado antes de ejecutar el callback <see cref="Kernel.WebAPI.PluginsManagerWebAPI.WepAPICallback{TModel}(string, string, object[])"/>.
    /// <para> Solo se tiene en cuenta a la hora ejecutar <see cref="WebAPI.PluginsManagerWebAPI"/>.<br/>
    /// Se almacena para tenerla en cuenta a la hora de ejecutar <see cref="Filter{T}.DoFilter(object[])"/>.</para>
    /// </summary>
    public bool SerializeResult { get; }

    /// <inheritdoc cref="FilterCallback{TResult}"/>
    protected virtual FilterCallback<T> FilterCallback { get; set; }

    /// <see cref="Kernel.WebAPI.WebAPIFilterToken.Token"/>
    public string TokenGuid { get; set; }

    public Filter(string pluginModuleName, string eventName, FilterCallback<T> filterCallback, int priority = 10, bool serializeResult = true) : base(pluginModuleName, eventName, priority)
    {
        FilterCallback = filterCallback;
        SerializeResult = serializeResult;
    }

    /// <summary>
    /// Ejecuta el filtro del plugin.
    /// </summary>
    /// <param name="args">Parámetros de los filtros que se utilizaron al llamar a <see cref="PluginsManager.Filter{T}(string, T)"/></param>
    /// <returns></returns>
    public virtual object DoFilter(object[] args)
    {
        // The callback may return an MVC ActionResult<T> or a Task<T>; both are unwrapped so
        // callers see the plain value.
        var result = FilterCallback(args);
        if (result is Microsoft.AspNetCore.Mvc.Infrastructure.IConvertToActionResult actionResultData)
        {
            // Only ObjectResult carries a value; other action results fall through and are
            // returned as the raw result.
            if (actionResultData.Convert() is Microsoft.AspNetCore.Mvc.ObjectResult actionResult)
                return actionResult.Value;
        }
        // Blocking on Result waits synchronously; a Task whose type differs from Task<T> is
        // returned unchanged.
        if (result is System.Threading.Tasks.Task<T> taskResult)
            result = taskResult.Result;
        return result;
    }
}
