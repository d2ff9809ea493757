using System.Text.Json;
using Kernel.Core.Security;
using Kernel.Plugins.Events;

namespace Kernel.WebAPI;

/// <summary>
/// Atiende una petición /{módulo}/{servicio} con el servicio web que un plugin registró: ejecuta su
/// acción o su filtro con los parámetros de la petición y responde el resultado en JSON.
/// </summary>
public class Dispatcher(PluginsManagerWebAPI pluginsManager, ILogger<Dispatcher> logger)
{
    /// <summary>
    /// Devuelve false si la ruta no corresponde a ningún servicio web, para que siga la petición.
    /// </summary>
    public async Task<bool> DispatchAsync(HttpContext context)
    {
        var segments = context.Request.Path.Value?.Trim('/').Split('/');
        if (segments?.Length != 2)
            return false;

        var webService = pluginsManager.FindWebService(segments[0], segments[1]);
        if (webService == null)
            return false;

        logger.LogInformation("Dispatcher: {ModuleService} para {FullEventName}", webService.ModuleService, webService.FullEventName);
        // Un permiso distinto de -1 exige un usuario autorizado.
        if (webService.ModuleService.PermissionId != -1)
        {
            var userManager = context.RequestServices.GetService<NEUserManager>();
            if (userManager == null || !userManager.IsAuthorized(context.User?.Identity?.Name, webService))
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await context.Response.WriteAsync(Resources.KernelErrors.Status401Unauthorized);
                return true;
            }
        }

        var args = await ReadParametersAsync(context.Request);
        object result = null;
        if (webService.EventType == EventType.Filter)
            result = pluginsManager.DoFilter<object>(webService.FullEventName, args);
        else
            pluginsManager.DoAction(webService.FullEventName, args);

        await context.Response.WriteAsJsonAsync(result);
        return true;
    }

    /// <summary>
    /// Los parámetros llegan en el cuerpo {"Params": "[…]"} cuando la cabecera X-Parameters-In-Body
    /// lo indica, o como texto JSON, uno por valor de la cabecera Parameters.
    /// </summary>
    private static async Task<object[]> ReadParametersAsync(HttpRequest request)
    {
        string parameters;
        if (request.Headers["X-Parameters-In-Body"] == "true")
        {
            // HttpClientServices lo manda en camelCase ({"params": …}); se lee sin distinguir mayúsculas.
            var body = await request.ReadFromJsonAsync<ParametersBody>();
            parameters = body.Params;
        }
        else
            // HTTP une los valores de la cabecera en una línea separada por comas: juntos son una lista JSON.
            parameters = "[" + string.Join(",", request.Headers["Parameters"].ToArray()) + "]";
        using var list = JsonDocument.Parse(parameters);
        // Un texto llega como tal (el filtro que lo envía ya lo serializó si así lo pide); lo demás como JSON.
        return list.RootElement.EnumerateArray().Select(x => (object)(x.ValueKind == JsonValueKind.String ? x.GetString() : x.GetRawText())).ToArray();
    }

    private record ParametersBody(string Params);
}
