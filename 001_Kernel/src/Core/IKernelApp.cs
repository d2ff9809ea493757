using Kernel.API;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Kernel.Core;

/// <summary>
/// Acceso a la consola de kernel API y kernel WebAPI, desde el servicio de Backend y desde Web
/// </summary>
public interface IKernelApp
{
    public IConfiguration Configuration { get; }
    public IServiceProvider ApplicationServices { get; }
    public IServiceCollection ServiceCollection { get; }

    public Services KernelAPI { get; }

    public Type[] GetSharedTypesToInclude();

    public void StartApplication(IApplicationBuilder app);
    public void EndApplication();
} // End of IKernelApp
