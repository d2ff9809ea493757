namespace Kernel.Plugins.Events;

/// <summary>
/// Tipos de comandos del manifiesto
/// </summary>
public enum Command
{
    /// <summary>
    /// Manifest commands, each matching an ISetup lifecycle method.
    /// </summary>
    Install,
    Uninstall,
    Activate,
    Deactivate,
}
