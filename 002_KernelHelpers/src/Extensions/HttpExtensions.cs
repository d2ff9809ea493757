/*
 * Rebuilds absolute URIs from the scheme, host, port, path base, path and query of the current
 * ASP.NET Core request.
 */
using Microsoft.AspNetCore.Http;

namespace Kernel.Helpers.Extensions;

public static class HttpExtensions
{
    public static Uri GetAbsoluteUri(this IHttpContextAccessor httpContextAccessor)
    {
        return httpContextAccessor.HttpContext.Request.GetAbsoluteUri();
    }

    public static Uri GetAbsoluteUri(this HttpRequest request)
    {
        var uriBuilder = new UriBuilder
        {
            Scheme = request.Scheme,
            Host = request.Host.Host,
            Port = request.Host.Port ?? -1,
            Path = request.PathBase + request.Path.ToString(),
            Query = request.QueryString.ToString()
        };

        return uriBuilder.Uri;
    }

    public static Uri Uri(this HttpRequest request, string url)
    {
        UriBuilder uriBuilder;
        // Only the exact string "/" is resolved against the request, giving the site root
        // including any path base. Any other value is handed to UriBuilder unchanged.
        if (url == "/")
        {
            uriBuilder = new UriBuilder(request.Scheme, request.Host.Host);
            if (request.Host.Port is int port)
            {
                uriBuilder.Port = port;
            }

            if (!String.IsNullOrEmpty(request.PathBase))
            {
                uriBuilder.Path = request.PathBase;
            }
        }
        else
        {
            uriBuilder = new UriBuilder(url);
        }
        return uriBuilder.Uri;
    }
}
