namespace Kernel.ErrorHandler;

/// <summary>
/// Tags each KernelException with the area that raised it.
/// </summary>
public enum KernelModules
{
    None,
    API,
    Core,
    Plugins,
    WebAPI,
    WebApp,
    Tests
} // End of KernelModules
