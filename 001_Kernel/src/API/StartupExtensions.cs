using Kernel.Core;

namespace Kernel.API;

public static class StartupExtensions
{
    /// <summary>
    /// Registra el cliente HTTP tipado <typeparamref name="T"/> hacia la Web API del backend
    /// (ServiceSettings:KernelWebAPIHost).
    /// </summary>
    public static IHttpClientBuilder AddHttpClient<T>(IServiceCollection services, IKernelApp startup) where T : class
    {
        var host = startup.Configuration["ServiceSettings:KernelWebAPIHost"];
        return services.AddHttpClient<T>(client =>
        {
            if (!string.IsNullOrEmpty(host))
                client.BaseAddress = new Uri(host);
        });
    }
}
