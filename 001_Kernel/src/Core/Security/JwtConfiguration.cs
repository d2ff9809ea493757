namespace Kernel.Core.Security;

/// <summary>
/// Lee los parámetros de configuración JWT desde appsettings
/// </summary>
public class JWTConfiguration(IConfiguration configuration)
{
	private readonly IConfiguration _configuration = configuration;

	/// <summary>
	/// Obtiene los audiences válidos
	/// </summary>
	public virtual IEnumerable<string> GetValidAudiences()
	{
		// Get returns null when the section is missing, so callers can receive null rather than an
		// empty list.
		return _configuration.GetSection("JWT:ValidAudiences").Get<List<string>>();
	}

	/// <summary>
	/// Obtiene el audience válido
	/// </summary>
	public string GetValidAudience()
	{
		// Returns null when the key is absent.
		return _configuration["JWT:ValidAudience"];
	}

	/// <summary>
	/// Obtiene los issuers válidos
	/// </summary>
	public virtual IEnumerable<string> GetValidIssuers()
	{
		return _configuration.GetSection("JWT:ValidIssuers").Get<List<string>>();
	}

	/// <summary>
	/// Obtiene el issuer válido
	/// </summary>
	public string GetValidIssuer()
	{
		return _configuration["JWT:ValidIssuer"];
	}
}
