using System.Diagnostics.CodeAnalysis;

using Kernel.Helpers.Extensions;
using Kernel.Plugins.Events;

namespace Kernel.WebAPI;

/// <summary>
/// Event that ties a plugin hook to the module service that exposes it.
/// </summary>
public class WebService : Event, IEventWebAPIService
{
    #region Public Constructors

    public WebService([DisallowNull] ModuleService moduleService, [DisallowNull] IEvent pluginEvent)
        : base(pluginEvent.PluginModuleName, pluginEvent.EventName, pluginEvent.Priority)
    {
        ModuleService = moduleService;
        // The base constructor takes name and priority only; the event type is copied separately.
        EventType = pluginEvent.EventType;
    }

    /// <summary>
    /// Copy constructor: base fields first, then the module service, which is read-only and so
    /// not copied as a property, and every remaining property from the source.
    /// </summary>
    public WebService(WebService webServiceInfo) : base(webServiceInfo.PluginModuleName, webServiceInfo.EventName, webServiceInfo.Priority)
    {
        ModuleService = webServiceInfo.ModuleService;
        this.CopyObjectProperties(webServiceInfo);
    }

    #endregion Public Constructors

    #region Public Properties

    public ModuleService ModuleService { get; }

    #endregion Public Properties
}
