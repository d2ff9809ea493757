/*
 * Builds a CORS policy from configuration: a comma-separated "Origins" value lists the allowed
 * origins, and if that key is missing any origin is allowed; only four header names are allowed,
 * and every method is.
 */
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.Extensions.Configuration;

namespace Infraestructura.Extensions;

public static class CorsPolicyExtension
{

    public static CorsPolicy GetCorsPolicy(this IConfiguration configuration)
    {
        var origins = configuration.GetValue<string>("Origins")
            ?.Split(",");

        var cors = new CorsPolicyBuilder();

        // Split does not trim, so "x, y" yields the two origins "x" and " y" with its leading
        // space kept.
        if (origins is null || origins.Length == 0)
            cors = cors.AllowAnyOrigin();
        else
            cors = cors.WithOrigins(origins);


        return cors.WithHeaders("Accept", "Content-Type", "Access-Control-Allow-Credentials", "odata")
            .AllowAnyMethod()
            .Build();
    }

}
