/*
 * Calls a backend web API synchronously over one injected HttpClient and turns the JSON reply into
 * a T. Each public call does the same steps in order. It resolves a login token through
 * VerifyLoginToken and sets it as the bearer Authorization default header, then SetupHeaders
 * places the args in a parameter header or a JSON body, then the request runs inside Task.Run
 * while the caller blocks on it. Because these are default headers on the shared client, they stay
 * set between calls. A non-OK reply is logged and gives default(T), and an exception is wrapped in
 * KernelException.
 */
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Kernel.ErrorHandler;
using Kernel.Core.Security;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using System.Net.Http.Json;
using Newtonsoft.Json;

namespace Kernel.API;
public class HttpClientServices
{
    private readonly HttpClient _httpClient;
    private readonly ServiceSettings _settings;
    private readonly IHttpContextAccessor _contextAccessor;
    private readonly TokensManager _tokensManager;
    private readonly ILogger<HttpClientServices> _logger;
    public HttpClientServices(ILogger<HttpClientServices> logger, HttpClient httpClient, IOptions<ServiceSettings> options, IHttpContextAccessor contextAccessor, TokensManager tokensManager)
    {
        _logger = logger;
        _httpClient = httpClient;
        _settings = options.Value;
        _contextAccessor = contextAccessor;
        _tokensManager = tokensManager;
        // With an infinite timeout, a request waits until the server answers or the connection
        // fails, and no client-side timer cancels it.
        _httpClient.Timeout = Timeout.InfiniteTimeSpan;
    } // End of constructor

    /// <summary>
    /// Ejecuta la acción a través de la API del Backend
    /// </summary>
    /// <typeparam name="T">Estructura que devuelve la función</typeparam>
    /// <param name="tokenGuid">Token del usuario que invoca la petición</param>
    /// <param name="requestUri">URL a invocar con su path y controlador desde la raíz del dominio</param>
    /// <param name="args">Datos de entrada a la función. Por ahora son objetos serializables</param>
    public T WepAPICallback<T>(string tokenGuid, string requestUri, object[] args)
    {
        _logger.LogDebug("In KernelAppServices.WepAPICallback; BaseAddress={BaseAddress}; requestUri={requestUri}; tokenGuid{tokenGuid}; host={host}",
            _httpClient.BaseAddress,
            requestUri,
            tokenGuid,
            _settings.KernelWebAPIHost);

        // Throws if no access token is found; a null tokenGuid returns null here, and the call
        // then goes without a token.
        var token = VerifyLoginToken(tokenGuid);
        // With headersInBody true, the args go into the POST body and X-Parameters-In-Body is set.
        // With null or empty args the content is null and the POST is sent with no body.
        var content = SetupHeaders<T>(args, true);

        // Setting this default header keeps it on the client for later requests until another call
        // overwrites it. A null token clears it.
        _httpClient.DefaultRequestHeaders.Authorization = token == null ? null : new AuthenticationHeaderValue("Bearer", token.AccessToken);

        // The caller's thread blocks on Wait. An exception thrown inside the task reaches the
        // caller from Wait as an AggregateException that wraps the KernelException.
        var t = Task.Run(async () =>
        {
            try
            {
                using var apiResponse = await _httpClient.PostAsync(requestUri, content);
                var responseText = await apiResponse.Content.ReadAsStringAsync();
                // Only 200 is deserialized. Other success codes such as 201 or 204 go to the error
                // branch and return default(T).
                if (apiResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<T>(responseText);
                }
                else
                {
                    _logger.LogError("Post ret {status}; result={result}",
                        apiResponse.StatusCode,
                        responseText);
                    // This is null for reference types and the zero value for value types, for
                    // example 0 for int, so a caller cannot tell a failure from a real zero.
                    return default(T);
                }
            }
            catch (Exception e)
            {
                // The try also covers deserialization, so malformed JSON in a 200 reply is wrapped
                // and rethrown here too.
                var kernelEx = new KernelException(e, KernelModules.API, KernelErrors.HttpClientServicesPost);
                _logger.LogError(e, "{errorMessage}", kernelEx.Message + e.Message);
                throw kernelEx;
            }
        });

        t.Wait();
        return t.Result;
    } // End of WepAPICallback

    /// <summary>
    /// With sendToken false no Authorization header is set here, so the one left by the previous
    /// call is sent; with tokenGuid null the call goes without one.
    /// </summary>
    public T Get<T>(string requestUri, object[]? args, string? tokenGuid = null, bool sendToken = true, bool throwException = true)
    {
        _logger.LogDebug("In KernelAppServices.Get; BaseAddress={BaseAddress}; requestUri={requestUri}",
            _httpClient.BaseAddress,
            requestUri);

        if (sendToken)
        {
            var token = VerifyLoginToken(tokenGuid);
            _httpClient.DefaultRequestHeaders.Authorization = token == null ? null : new AuthenticationHeaderValue("Bearer", token.AccessToken);
        }

        // In Get, every arg is sent only in the Parameters header. The returned content is
        // discarded because a GET carries no body.
        var _ = SetupHeaders<T>(args);
        var t = Task.Run(async () =>
        {
            try
            {
                using var apiResponse = await _httpClient.GetAsync(requestUri);
                var responseText = apiResponse.Content.ReadAsStringAsync().Result;

                if (apiResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<T>(responseText);
                }
                else
                {
                    _logger.LogError("KernelAppServices.Get ret {status}; result={result}",
                        apiResponse.StatusCode,
                        responseText);
                }
            }
            catch (Exception e)
            {
                var kernelEx = new KernelException(e, KernelModules.API, KernelErrors.HttpClientServicesGet);
                _logger.LogError(e, "{errorMessage}", kernelEx.Message + e.Message);
                // With throwException false, the failure is only logged and the method falls
                // through to return default(T).
                if (throwException)
                {
                    throw kernelEx;
                }
            }
            // This is reached on a non-OK status or on a swallowed exception.
            return default(T);
        });

        t.Wait();
        return t.Result;
    } // End of Get

    public T Post<T>(string requestUri, object data, object[] args, string? tokenGuid = null, bool sendToken = true, bool throwException = true)
    {
        _logger.LogDebug("In KernelAppServices.Post; BaseAddress={BaseAddress}; requestUri={requestUri}",
            _httpClient.BaseAddress,
            requestUri);

        if (sendToken)
        {
            var token = VerifyLoginToken(tokenGuid);
            _httpClient.DefaultRequestHeaders.Authorization = token == null ? null : new AuthenticationHeaderValue("Bearer", token.AccessToken);
        }
        // The body carries data here, so args always go into the Parameters header.
        SetupHeaders<T>(args);

        // The request body is serialized by System.Text.Json, while the reply is parsed by
        // Newtonsoft.Json, so the models pass through two serializers.
        JsonContent content = JsonContent.Create(data);
        var t = Task.Run(async () =>
        {
            try
            {
                using var apiResponse = await _httpClient.PostAsync(requestUri, content);
                var responseText = apiResponse.Content.ReadAsStringAsync().Result;
                if (apiResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<T>(responseText);
                }
                else
                {
                    _logger.LogError("KernelAppServices.Post ret {status}; result={result}",
                        apiResponse.StatusCode,
                        responseText);
                }
            }
            catch (Exception e)
            {
                var kernelEx = new KernelException(e, KernelModules.API, KernelErrors.HttpClientServicesPost);
                _logger.LogError(e, "{errorMessage}", kernelEx.Message + e.Message);
                if (throwException)
                {
                    throw kernelEx;
                }
            }
            return default(T);
        });

        t.Wait();
        return t.Result;
    } // End of Post

    //============================================================================================================
    // Auxiliares
    private LoginToken VerifyLoginToken(string? tokenGuid)
    {
        _logger.LogDebug("Verificando token de sesión para usuario {user}; tokenGuid={tokenGuid}",
            _contextAccessor?.HttpContext?.User?.Identity?.Name,
            tokenGuid);

        // A null tokenGuid returns null instead of throwing, and the callers then send no token.
        if (tokenGuid == null) return null; // Caso del Get de Kernel.WebApp.Login

        LoginToken token = null;
        // With no HttpContext identity, the token is looked up by tokenGuid. With an identity, the
        // lookup uses the identity and tokenGuid is only logged.
        if (_contextAccessor?.HttpContext?.User?.Identity == null)
        {
            _logger.LogWarning("Error en user: _contextAccessor={_contextAccessor}; HttpContext={HttpContext}; User={User}; Identity={Identity}; tokenGuid={tokenGuid}",
                _contextAccessor != null,
                _contextAccessor?.HttpContext != null,
                _contextAccessor?.HttpContext?.User != null,
                _contextAccessor?.HttpContext?.User?.Identity != null,
                tokenGuid);
            // The Guid constructor throws FormatException for a string not in GUID form. Nothing
            // here catches it, so it reaches the caller before any request is sent.
            token = _tokensManager.FindToken(new Guid(tokenGuid));
        }
        else
        {
            token = _tokensManager.FindToken(_contextAccessor.HttpContext.User.Identity);
        }

        // A missing token and an empty AccessToken both throw. So a non-null tokenGuid only ever
        // returns a token with a non-empty AccessToken.
        if (string.IsNullOrEmpty(token?.AccessToken))
        {
            var sMessage = "El usuario no ha iniciado sesión";
            _logger.LogError(sMessage);
            throw new KernelException(null, KernelModules.API, KernelErrors.HttpClientServicesVerifyLoginToken);
        }
        else
        {
            return token;
        }
    } // End of VerifyLoginToken

    private JsonContent? SetupHeaders<T>(object[]? args, bool headersInBody = false)
    {
        JsonContent? content = null;
        // Both parameter headers left by the previous call are removed first, so no stale args
        // carry over. With null or empty args, neither header is sent.
        _httpClient.DefaultRequestHeaders.Remove("Parameters");
        _httpClient.DefaultRequestHeaders.Remove("X-Parameters-In-Body");
        if (args != null && args.Length > 0)
        {
            if (headersInBody)
            {
                // The whole array becomes one JSON string inside a single property. For example,
                // args {1, "a"} is sent as the string [1,"a"] inside that property.
                content = JsonContent.Create(new { Params = System.Text.Json.JsonSerializer.Serialize(args) });
                _httpClient.DefaultRequestHeaders.Add("X-Parameters-In-Body", "true");
            }
            else
            {
                // Each arg is serialized on its own and added as a separate value of the same
                // header. For example, args {1, "a"} gives the values 1 and "a", with the quotes
                // included.
                var headerParams = args.Select(x => System.Text.Json.JsonSerializer.Serialize(x));
                _httpClient.DefaultRequestHeaders.Add("Parameters", headerParams);
            }
            if (_logger.IsEnabled(LogLevel.Debug))
            {
                _logger.LogDebug("SetupHeaders: {items}. ForceBody: {force}", args.Length, headersInBody);
            }
        }
        return content;
    } // End of SetupHeaders

}
