/*
 * Plain data classes describing an event binding. The base holds the full event name and type.
 * EventAttribute adds a priority. EventAttributeWebService adds the module and service that
 * identify a web call. EventAttributeMenu adds display text on top of that. Every class also has a
 * parameterless constructor, so it can be filled through its setters instead.
 */
namespace Kernel.Plugins.Events;

public class EventAttributeBase
{
    public string FullEventName { get; set; }
    public EventType EventType { get; set; }

    public EventAttributeBase(string fullEventName, EventType eventType)
    {
        this.FullEventName = fullEventName;
        this.EventType = eventType;
    }
    public EventAttributeBase() { }
}

public class EventAttribute : EventAttributeBase
{
    public int Priority { get; set; }

    public EventAttribute() {}
    public EventAttribute(string fullEventName, EventType eventType, int priority) : base(fullEventName, eventType)
    {
        this.Priority = priority;
    }
}

public class EventAttributeWebService : EventAttributeBase
{
    public string Module { get; set; }
    public string Service { get; set; }
    public EventAttributeWebService(string module, string service, string fullEventName, EventType eventType) : base(fullEventName, eventType)
    {
        this.Module = module;
        this.Service = service;
    }
    public EventAttributeWebService() { }
}
public class EventAttributeMenu : EventAttributeWebService
{
    public string Text { get; set; }

    public EventAttributeMenu(string module, string service, string fullEventName, EventType eventType, string text) : base(module, service, fullEventName, eventType)
    {
        this.Text = text;
    }
    public EventAttributeMenu() { }
}

/// <summary>
/// Internal variant of EventAttribute that also records the path of the plugin declaring the event.
/// Its constructor leaves PluginPath unset, so callers must assign it separately.
/// </summary>
internal class EventAttributeEx : EventAttribute
{
    public string PluginPath { get; set; }
    public EventAttributeEx() { }
    public EventAttributeEx(string fullEventName, EventType eventType, int priority) : base(fullEventName, eventType, priority)
    {
    }
}
