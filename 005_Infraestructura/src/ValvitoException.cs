/*
 * Project exception that always passes the fixed project number 2 to NEException. One constructor
 * builds its message by using the error number as a resource key in ValvitoErrors.
 */
namespace Infraestructura;

using Kernel.Helper;
using Kernel.Helpers.Extensions;
using Infraestructura.Resources;

public class ValvitoException : NEException
{
    public const int ValvitoProject = 2;

    /// <summary>
    /// This GetString call takes an object array, so it resolves to an extension method from the
    /// imported namespaces, since ResourceManager has no overload of that shape.
    /// </summary>
    public ValvitoException (
        Exception innerException, int module, int error, params object[] parameters)
        : this (ValvitoErrors.ResourceManager.GetString (
            error.ToString (), parameters),
            innerException, module, error)
    {
    }

    public ValvitoException (string message, Exception innerException, int module, int error)
        : base (message, innerException, ValvitoProject, module, error)
    {
    }
}
