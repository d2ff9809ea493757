/*
 * Immutable record pairing a plugin file string with a Type; instances compare by value.
 */
using System;

namespace Kernel.Plugins;

internal record PluginInfo(string PluginFile, Type PluginType);
