/*
 * Ties an action to a kernel web service named by a ModuleService, whose EventName also becomes
 * the action's event name. DoAction runs the optional local callback and then forwards the same
 * arguments through the kernel API.
 */
using System.Diagnostics.CodeAnalysis;

namespace Kernel.Plugins.Events;

public class ActionWebAPIService : Action, IEventWebAPIService
{
    public ModuleService ModuleService { get; }
    private readonly Kernel.API.Services _kernelAPI;
    public ActionWebAPIService(Kernel.API.Services kernelAPI, [DisallowNull] ModuleService moduleService, [DisallowNull] string pluginModuleName, ActionCallback actionCallback, int priority = 10) : base(pluginModuleName, moduleService.EventName, actionCallback, priority)
    {
        _kernelAPI = kernelAPI;
        this.ModuleService = moduleService;
    }
    /// <summary>
    /// Takes the plugin module name from an existing event, so the web action is registered under
    /// that event's module.
    /// </summary>
    public ActionWebAPIService(Kernel.API.Services kernelAPI, [DisallowNull] ModuleService moduleService, ActionCallback actionCallback, [DisallowNull] IEvent pluginEvent, int priority = 10) : this(kernelAPI, moduleService, pluginEvent.PluginModuleName, actionCallback, priority)
    {
    }

    public override void DoAction(object[] args)
    {
        // The local callback, if any, runs first. If it throws, the web API callback is not made.
        if (ActionCallback != null)
            base.DoAction(args);
        // The route is Module + "/" + Service. For example, Module "Sales" and Service "Orders"
        // give "Sales/Orders". The arguments are passed along with the inherited TokenGuid.
        _kernelAPI.WepAPICallback<object>(TokenGuid, this.ModuleService.Module + "/" + this.ModuleService.Service, args);
    }
}
