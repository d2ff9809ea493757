using Kernel.Core;
using Microsoft.Extensions.DependencyInjection;

namespace Kernel.WebAPI;

/// <summary>
/// Acceso a la consola de kernel API y kernel WebAPI
/// </summary>
public interface IKernelWebAPI : IKernelApp
{
    /// <summary>
    /// Null when the host has not set up MVC.
    /// </summary>
    public IMvcBuilder? MvcBuilder { get; }
} // End of IKernelWebAPI
