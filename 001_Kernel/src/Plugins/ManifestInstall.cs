namespace Kernel.Plugins;

/// <summary>
/// Manifiesto por instalar y el módulo al que se liga si es una extensión.
/// </summary>
public record ManifestInstall(string ManifestFile, string PluginModuleName);

/// <summary>
/// Manifiesto leído junto con la ruta de su archivo.
/// </summary>
public record ManifestEx(string ManifestFileName, Manifest Manifest);

/// <summary>
/// Lista de plugins tal como se guarda en Plugins.json: {"Plugins":[…]}.
/// </summary>
internal class PluginsList<T>(T plugins)
{
    public T Plugins { get; set; } = plugins;
}
