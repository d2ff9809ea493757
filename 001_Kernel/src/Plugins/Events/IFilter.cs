namespace Kernel.Plugins.Events;

public interface IFilter : IEvent
{
    string? TokenGuid { get; set; } // Token del usuario que dispara el evento
    /// <summary>
    /// Tells whether the result of DoFilter is serialized before it is returned.
    /// </summary>
    bool SerializeResult { get; }
    object? DoFilter(object[] args);
}
