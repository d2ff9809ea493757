namespace Kernel.Core.Security;

/// <summary>
/// Usuario en formato Core
/// </summary>
/// <param name="userName">user</param>
/// <param name="usuario">Instance NeUser</param>
public class ApplicationUser(string userName, NEUser usuario) : IdentityUser(userName)
{
    /// <summary>
    /// <see cref="Usuario"/>
    /// </summary>
    public NEUser Usuario => usuario;
}
