using System.Diagnostics.CodeAnalysis;

namespace Kernel.Plugins;

/// <summary>
/// Two configurations are equal when their plugin names match, so set operations keep one entry per
/// plugin name.
/// </summary>
internal class ConfigurationComparer : IEqualityComparer<Configuration>
{
    #region Public Methods

    public bool Equals(Configuration? x, Configuration? y)
    {
        //Check whether the compared objects reference the same data.
        if (ReferenceEquals(x, y))
            return true;

        if (x == null || y == null)
            return false;

        return x.PluginName == y.PluginName;
    }

    public int GetHashCode([DisallowNull] Configuration pluginConfiguration)
    {
        //Check whether the object is null
        if (string.IsNullOrEmpty(pluginConfiguration?.PluginName))
            return 0;

        //Get hash code for the Name field if it is not null.
        return pluginConfiguration.PluginName.GetHashCode();
    }

    #endregion Public Methods
}
