/*
 * Reports the backend Web API as healthy when a GET to the configured host gets any response, and
 * as unhealthy when the request throws.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Options;

namespace Kernel.API;

/// <summary>
/// Verifica que la Web API del backend (ServiceSettings:KernelWebAPIHost) responda.
/// </summary>
public class ExternalEndpointHealthCheck(IOptions<ServiceSettings> options, IHttpClientFactory httpClientFactory) : IHealthCheck
{
    public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
    {
        var host = options.Value.KernelWebAPIHost;
        try
        {
            using var client = httpClientFactory.CreateClient();
            using var response = await client.GetAsync(host, cancellationToken);
            // Any status code, even an error such as 500, counts as healthy; only an exception
            // makes the check fail.
            return HealthCheckResult.Healthy($"{host} respondió {(int)response.StatusCode}");
        }
        catch (Exception ex)
        {
            return HealthCheckResult.Unhealthy($"{host} no responde", ex);
        }
    }
}
