/*
 * Couples an event's module name, event name and priority, with a default priority of 10, to a
 * callback delegate. DoAction hands the argument array unchanged to that delegate, and subclasses
 * may override it.
 */
namespace Kernel.Plugins.Events;

public class Action : Event
{
    internal string TokenGuid { get; set; }
    protected virtual ActionCallback ActionCallback { get; set; }
    public Action(string pluginModuleName, string eventName, ActionCallback actionCallback, int priority = 10) : base(pluginModuleName, eventName, priority)
    {
        this.ActionCallback = actionCallback;
    }
    public virtual void DoAction(object[] args)
    {
        this.ActionCallback(args);
    }
}
