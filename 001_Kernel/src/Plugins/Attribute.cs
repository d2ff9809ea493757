
/*
 * Immutable name and value pair; the constructor sets both once and they are exposed read-only.
 */
namespace Kernel.Plugins;

public class Attribute
{
    #region Public Constructors

    public Attribute(string name, object value)
    {
        Name = name;
        Value = value;
    }

    #endregion Public Constructors

    #region Public Properties

    public string Name { get; }

    public object Value { get; }

    #endregion Public Properties
}
