/*
 * Pairs a McMaster plugin loader with the plugin's name, path and extension flag.
 */
using McMaster.NETCore.Plugins;

namespace Kernel.Core;

internal record PluginLoaderEx(PluginLoader PluginLoader, string PluginName, string PluginPath, bool IsExtension);
