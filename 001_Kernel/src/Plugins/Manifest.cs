
/*
 * Describes a plugin: its product and publisher text, its name and path, and its lists of events,
 * web services, menus and name-value attributes. It also records whether the plugin is an
 * extension, its module name and its dependency names. The copy constructor fills a new manifest
 * through CopyObjectProperties.
 */
using Kernel.Helpers.Extensions;
using Kernel.Plugins.Events;

namespace Kernel.Plugins;

public class Manifest
{
    #region Public Constructors

    public Manifest()
    {
    }

    public Manifest(Manifest manifest)
    {
        this.CopyObjectProperties(manifest);
    }

    #endregion Public Constructors

    #region Public Properties

    public string? ProductName { get; set; }

    public string PluginName { get; set; } = null!;

    public string? PluginPath { get; set; } = null!;

    public string? Description { get; set; }

    public string? Version { get; set; }

    public string? CompanyName { get; set; }

    public string? LegalCopyright { get; set; }

    public List<EventAttribute> EventAttributes { get; set; } = new List<EventAttribute>();

    public List<EventAttributeWebService> WebServices { get; set; } = new List<EventAttributeWebService>();

    public List<EventAttributeMenu> Menus { get; set; } = new List<EventAttributeMenu>();

    public List<Attribute> Attributes { get; set; } = new List<Attribute>();

    public bool IsExtension { get; set; }

    /// <summary>
    /// For extensions, PluginExtensionBase.SetManifest writes its default module name here when
    /// values are being saved and reads this value back otherwise.
    /// </summary>
    public string? PluginModuleName { get; set; }
    public List<string> Dependencies { get; set; } = new List<string>();

    #endregion Public Properties
}
