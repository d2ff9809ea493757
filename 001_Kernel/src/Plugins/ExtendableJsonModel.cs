/*
 * Base for JSON models that keep unrecognised JSON members in ExtensionData instead of dropping
 * them. NotMapped keeps that dictionary out of Entity Framework mapping.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

using Kernel.Helpers.Extensions;

namespace Kernel.Plugins;

public class ExtendableJsonModel : IExtendableJsonModel
{
    #region Public Properties

    [NotMapped]
    [JsonExtensionData]
    public Dictionary<string, object?> ExtensionData { get; set; } = new Dictionary<string, object?>();

    #endregion Public Properties

    #region Public Methods

    public virtual void CopyModel(IExtendableJsonModel source)
    {
        // ExtensionData is excluded from the property copy so that the merge below can combine the
        // two dictionaries instead of replacing one with the other.
        this.CopyObjectProperties(source, "ExtensionData");
        CopyExtensionData(source);
    }

    public virtual void CopyExtensionData(IExtendableJsonModel source)
    {
        // Existing keys win. For example, this {a:1} merged with source {a:2, b:3} gives {a:1,
        // b:3}.
        foreach (var keyValue in source.ExtensionData)
            if (!ExtensionData!.ContainsKey(keyValue.Key))
                ExtensionData.Add(keyValue.Key, keyValue.Value);
    }

    #endregion Public Methods
}
