/*
 * Base event that holds a module name, an event name and a mutable priority. FullEventName joins
 * the two names with a dot, so "Mod" and "Evt" give "Mod.Evt".
 */
namespace Kernel.Plugins.Events;

public class Event : IEvent
{
    public string PluginModuleName { get; }
    public string EventName { get; }
    public string FullEventName => PluginModuleName + "." + EventName;

    public int Priority { get; set; }

    public EventType EventType { get; protected set; }

    public Event(string pluginModuleName, string eventName, int priority)
    {
        (this.PluginModuleName, this.EventName, this.Priority) = (pluginModuleName, eventName, priority);
        // This runs in the base constructor, but `this is IFilter` checks the runtime type. A
        // derived class that implements IFilter is therefore classified as Filter from the start.
        this.EventType = this is IFilter ? EventType.Filter : EventType.Action;
    }
}
