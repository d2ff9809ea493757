namespace Infraestructura.Resources;

using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[DebuggerNonUserCode]
public class ValvitoErrors
{

    private static ResourceManager? resourceMan;

    private static System.Globalization.CultureInfo? resourceCulture;

    internal ValvitoErrors()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager
    {
        get
        {
            resourceMan ??= new ResourceManager("Infraestructura.Resources.ValvitoErrors", typeof(ValvitoErrors).Assembly);
            return resourceMan;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static System.Globalization.CultureInfo Culture
    {
        get
        {
            return resourceCulture;
        }
        set
        {
            resourceCulture = value;
        }
    }

    public static string CheckDatabase
    {
        get
        {
            return ResourceManager.GetString("CheckDatabase", resourceCulture);
        }
    }

    public static string InvalidParameters
    {
        get
        {
            return ResourceManager.GetString("InvalidParameters", resourceCulture);
        }
    }
}
