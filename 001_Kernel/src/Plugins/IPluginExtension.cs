/*
 * A plugin module contract that adds a PluginModuleName string to the IPluginModule and ISetup
 * members.
 */
namespace Kernel.Plugins;

public interface IPluginExtension : IPluginModule, ISetup
{
    string PluginModuleName { get; }
}
