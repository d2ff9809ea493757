using Kernel.Core;

namespace Kernel.WebApp;

/// <summary>
/// Acceso a la consola de kernel desde la aplicación web, que llama al backend por servicios web.
/// </summary>
public interface IKernelWebApp : IKernelApp
{
}
