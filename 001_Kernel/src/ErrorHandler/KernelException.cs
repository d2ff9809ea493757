/*
 * Builds an exception whose message comes from a resource lookup keyed by the error's enum name
 * plus the given parameters, and hands the base the project code with the module and error as
 * integers.
 */
using Kernel.Helper;
using Kernel.Helpers.Extensions;

namespace Kernel.ErrorHandler;

internal class KernelException : NEException
{
    public KernelException(System.Exception innerException, KernelModules module, KernelErrors error, params object[] parameters) : base(GetKernelErrorMessage(error, parameters), innerException, KernelProject, ((int)module), ((int)error))
    {
        Module = module;
        Error = error;
    }

    /// <summary>
    /// Hides the base member of the same name; this value 1 is what the constructor passes to the
    /// base as the project code.
    /// </summary>
    public new const int KernelProject = 1;
    public KernelModules Module { get; set; }
    public KernelErrors Error { get; set; }

    public static string GetKernelErrorMessage(KernelErrors error, params object[] parameters)
    {
        return Kernel.Resources.KernelErrors.ResourceManager.GetString(error.ToString(), parameters);
    }
}
