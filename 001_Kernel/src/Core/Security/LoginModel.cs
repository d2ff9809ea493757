namespace Kernel.Core.Security;

///<inheritdoc cref="Serializable"/>
[Serializable]
public class LoginModel
{
    /// <summary>
    /// Usuario
    /// </summary>
    [Required(ErrorMessage = "El usuario es obligatorio")]
    public string UserName { get; set; }

    /// <summary>
    /// Password
    /// </summary>
    [Required(ErrorMessage = "La clave es obligatoria")]
    [DataType(DataType.Password)]
    public string Password { get; set; }

    /// <summary>
    /// Token guid
    /// </summary>
    public string Guid { get; set; }

    /// <summary>
    /// Session expiration
    /// </summary>
    public DateTime Expiration { get; set; }

    /// <summary>
    /// Session expiration in minutes
    /// </summary>
    public double ExpirationMinutes { get; set; } = -1;

    /// <summary>
    /// Back end culture
    /// </summary>
    public string CultureName { get; set; }
}
