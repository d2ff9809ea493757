/*
 * Plugin exception that passes the message, the inner exception and the project, module and error
 * numbers unchanged to NEException.
 */
using Kernel.Helper;

namespace Kernel.Plugins;

public class PluginException : NEException
{
    #region Public Constructors

    public PluginException(
        string message,
        Exception innerException,
        int project,
        int module,
        int error)
        : base(message, innerException, project, module, error)
    {
    }

    #endregion Public Constructors
}
