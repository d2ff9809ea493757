
/*
 * Adds a module name to PluginModuleBase for extension plugins. SetupClass first seeds the name
 * from DefaultPluginModuleName. SetManifest then either stamps that default into the manifest,
 * when values are being saved, or adopts the manifest's value. A null manifest leaves the current
 * name unchanged.
 */
using Microsoft.Extensions.Logging;


namespace Kernel.Plugins;

public abstract class PluginExtensionBase<T> : PluginModuleBase<T>, IPluginExtension where T : class, IPluginExtension
{
    #region Protected Properties

    protected abstract string DefaultPluginModuleName { get; }

    #endregion Protected Properties

    #region Public Properties

    public string? PluginModuleName { get; protected set; }

    #endregion Public Properties

    #region Public Constructors

    public PluginExtensionBase(API.Services kernelAPIServices, string pluginPath, string? module = null) : base(kernelAPIServices, pluginPath, module)
    {
    }

    #endregion Public Constructors

    #region Protected Methods

    protected override void SetupClass()
    {
        // The name is assigned before the base setup runs, so it is already set while that setup
        // executes.
        PluginModuleName = DefaultPluginModuleName;
        Logger?.LogDebug("DefaultPluginModuleName is {PluginModuleName}", PluginModuleName);
        base.SetupClass();
    }

    #endregion Protected Methods

    #region Internal Methods

    internal override void SetManifest(Manifest? manifest, bool savingValues)
    {
        base.SetManifest(manifest, savingValues);
        Logger?.LogDebug("PluginModuleName is {PluginModuleName}; Default={DefaultPluginModuleName}; manifest value={Manifest}", PluginModuleName, DefaultPluginModuleName, manifest?.PluginModuleName);
        if (manifest != null)
        {
            // Example: with a default of "Orders" and a manifest value of "Legacy", saving sets
            // both to "Orders", while loading sets PluginModuleName to "Legacy".
            if (savingValues)
                manifest.PluginModuleName = DefaultPluginModuleName;

            PluginModuleName = manifest.PluginModuleName;
        }
    }

    #endregion Internal Methods
}
