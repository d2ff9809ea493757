namespace Kernel.Plugins;

/// <summary>
/// Lifecycle operations, matching the Install, Uninstall, Activate and Deactivate manifest
/// commands.
/// </summary>
public interface ISetup
{
    // Representa el fichero de descriptor .JSON en las propiedades del módulo
    Manifest? Manifest { get; }

    void Install();
    void Uninstall();

    void Add(string pluginName);
    void Remove(string pluginName);

    void Activate();
    void Deactivate();
}
