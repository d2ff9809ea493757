/*
 * Copies public instance property values from one object onto another by reflection, matching
 * properties by name and exact type and skipping any names listed in ignoredProperties.
 */
using System.Text.Json;
using System.Reflection;

namespace Kernel.Helpers.Extensions;

public static class ObjectExtensions
{
    public static void CopyObjectProperties(this object dest, object source, params string[] ignoredProperties)
    {
        if (source == null || dest == null)
            return;

        if (source == dest)
            return;

        Type sourceType = source.GetType();
        Type destType = dest.GetType();

        var ignoredPropertiesAux = ignoredProperties?.ToList() ?? [];

        var sourceProperties = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => !ignoredPropertiesAux.Contains(x.Name));

        var destProperties = destType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => !ignoredPropertiesAux.Contains(x.Name))
            .Where(x => x.CanWrite);

        foreach (var sourceProperty in sourceProperties)
        {
            // destProperties is a deferred query, so the destination's properties are filtered
            // again for every source property.
            var destProperty = destProperties.FirstOrDefault(x => x.Name == sourceProperty.Name);

            // Types must be identical, so an int source property is not copied onto an int?
            // destination.
            if (destProperty == null || sourceProperty.PropertyType != destProperty.PropertyType)
                continue;

            var sourceValue = sourceProperty.GetValue(source);

            // A null source value never overwrites the destination, so this copy cannot clear a
            // field.
            if (sourceValue != null)
            {
                destProperty.SetValue(dest, sourceValue);
            }
        }
    }
}
