namespace Kernel.Plugins;

/// <summary>
/// Holds JSON properties the model does not declare, so they survive a round trip.
/// </summary>
public interface IExtendableJsonModel
{
    Dictionary<string, object> ExtensionData { get; set; }
} // End of IExtendableJsonModel
