using Kernel.Helpers.Extensions;
using Kernel.Plugins.Events;


using System.Diagnostics.CodeAnalysis;

namespace Kernel.Plugins;

/// <summary>
/// Filter bound to a module service; its event name is always taken from that service.
/// </summary>
public class WebServiceFilter<T> : Filter<T>, IWebServiceFilter
{
    #region Public Constructors

    /// <summary>
    /// Priority defaults to 10 and the result is serialized unless told otherwise.
    /// </summary>
    public WebServiceFilter([DisallowNull] ModuleService moduleService, [DisallowNull] string pluginModuleName, FilterCallback<T> filterCallback, int priority = 10, bool serializeResult = true)
        : base(pluginModuleName, moduleService.EventName, filterCallback, priority, serializeResult)
    {
        ModuleService = moduleService;
    }

    /// <summary>
    /// Copy constructor: rebuilds the base filter from the source, takes its module service, which
    /// is read-only and so not copied as a property, then copies the other properties.
    /// </summary>
    public WebServiceFilter(WebServiceFilter<T> webServiceInfo) :
        base(webServiceInfo.PluginModuleName, webServiceInfo.EventName, webServiceInfo.FilterCallback, webServiceInfo.Priority, webServiceInfo.SerializeResult)
    {
        ModuleService = webServiceInfo.ModuleService;
        this.CopyObjectProperties(webServiceInfo);
    }

    #endregion Public Constructors

    #region Public Properties

    public ModuleService ModuleService { get; }

    #endregion Public Properties
}
