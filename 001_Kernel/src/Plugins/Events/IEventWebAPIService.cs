
namespace Kernel.Plugins.Events;

/// <summary>
/// Datos de un servicio web para el host
/// </summary>
public interface IEventWebAPIService
{
    /// <summary>
    /// Module and service pair that identifies the web service to the host.
    /// </summary>
    ModuleService ModuleService { get; }
}
