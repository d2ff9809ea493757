/*
 * Holds the saved state of one plugin. The manifest constructor builds a record for a newly found
 * plugin, always marked not installed and not activated, and stamps it with the plugin file's
 * write time. CopyValues later refreshes the record from a loaded plugin module.
 */
using Kernel.Plugins.Events;

namespace Kernel.Plugins;

internal class Configuration
{
    #region Public Constructors

    public Configuration()
    {
    }

    public Configuration(Manifest manifest)
    {
        PluginName = manifest.PluginName;
        PluginPath = manifest.PluginPath;
        IsExtension = manifest.IsExtension;
        PluginModuleName = manifest.PluginModuleName;
        // Dependencies and event attributes take the manifest's own list instances rather than
        // copies, so later edits to either object show in the other.
        Dependencies = manifest.Dependencies;
        // When no file exists at the path, the property keeps its default value,
        // DateTime.MinValue.
        LastWriteTime = File.Exists(manifest.PluginPath) ? new FileInfo(manifest.PluginPath).LastWriteTime : LastWriteTime;
        PluginEventAttributes = manifest.EventAttributes;

        IsInstalled = false;
        IsActivated = false;
    }

    #endregion Public Constructors

    #region Public Properties

    public string PluginName { get; set; } = null!;

    public string? PluginPath { get; set; } = null!;

    public bool IsExtension
    {
        get; set;
    }

    public string? PluginModuleName
    {
        get; set;
    }

    public List<string> Dependencies { get; set; } = new List<string>();

    public DateTime LastWriteTime { get; set; }

    public List<EventAttribute> PluginEventAttributes { get; set; } = new List<EventAttribute>();
    public bool IsInstalled { get; set; }
    public bool IsActivated { get; set; }

    #endregion Public Properties

    #region Internal Methods

    /// <summary>
    /// Name, path and the installed and activated flags are always taken from the module. The
    /// manifest-derived fields change only when the module has a manifest; otherwise their previous
    /// values remain. LastWriteTime is never touched here.
    /// </summary>
    internal void CopyValues(IPluginModule plugin)
    {
        PluginName = plugin.PluginName;
        PluginPath = plugin.PluginPath;
        IsInstalled = plugin.IsInstalled;
        IsActivated = plugin.IsActivated;
        if (plugin.Manifest != null)
        {
            IsExtension = plugin.Manifest.IsExtension;
            PluginModuleName = plugin.Manifest.PluginModuleName;
            PluginEventAttributes = plugin.Manifest.EventAttributes;
            Dependencies = plugin.Manifest.Dependencies;
        }
    }

    #endregion Internal Methods
}
