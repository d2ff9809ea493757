// Stand-in for McMaster.NETCore.Plugins.Mvc (not served): AddPluginLoader adds the plugin's
// assembly, and the related assemblies it names (compiled views), as MVC application parts.
using System.Reflection;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;

namespace McMaster.NETCore.Plugins;

public static class PluginLoaderMvcExtensions
{
    public static IMvcBuilder AddPluginLoader(this IMvcBuilder mvcBuilder, PluginLoader pluginLoader)
    {
        var assembly = pluginLoader.LoadDefaultAssembly();
        var assemblies = new List<Assembly> { assembly };
        foreach (var related in assembly.GetCustomAttributes<RelatedAssemblyAttribute>())
            assemblies.Add(pluginLoader.LoadAssembly(related.AssemblyFileName));

        var parts = mvcBuilder.PartManager.ApplicationParts;
        foreach (var item in assemblies)
            foreach (var part in ApplicationPartFactory.GetApplicationPartFactory(item).GetApplicationParts(item))
                if (!parts.Any(p => p.GetType() == part.GetType() && p.Name == part.Name))
                    parts.Add(part);
        return mvcBuilder;
    }
}
