using Kernel.Plugins.Events;

namespace Kernel.Plugins;

/// <summary>
/// Filtro que es a la vez un servicio web: su <see cref="IEventWebAPIService.ModuleService"/> dice
/// dónde se publica.
/// </summary>
public interface IWebServiceFilter : IFilter, IEventWebAPIService
{
}
