using System.Text.Json.Serialization;

namespace Kernel.Plugins.Events;

/// <summary>
/// Acciones y filtros que componen un hook
/// </summary>
[JsonConverter(typeof(EventTypeConverter))]
public enum EventType
{
    Action,
    Filter
}
