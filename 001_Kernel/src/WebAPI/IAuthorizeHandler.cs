namespace Kernel.WebAPI;

/// <summary>
/// Marca el startup que activa el inicio de sesión: Identity, JWT bearer y la autorización.
/// </summary>
public interface IAuthorizeHandler
{
}

/// <summary>
/// Marca el startup que atiende los servicios web de los plugins con <see cref="WebAPIListenerExtensions.UseWebAPIListener"/>.
/// </summary>
public interface IListenerHandler
{
}
