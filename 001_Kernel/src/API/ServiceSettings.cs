namespace Kernel.API;

/// <summary>
/// Sección ServiceSettings de la configuración: dónde está la Web API del backend.
/// </summary>
public class ServiceSettings
{
    public string KernelWebAPIHost { get; set; }
}

/// <summary>
/// Marca quien decide qué hacer con los errores de las llamadas HTTP al backend.
/// </summary>
public interface IHttpClientErrorPolicy
{
}
