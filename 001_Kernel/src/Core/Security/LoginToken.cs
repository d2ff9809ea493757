namespace Kernel.Core.Security;

/// <inheritdoc cref="LoginModel" />
[Serializable]
public class LoginToken : LoginModel
{
	/// <summary>
	/// Access token
	/// </summary>
	public string? AccessToken { get; set; }

	/// <summary>
	/// Refresh token
	/// </summary>
	public string? RefreshToken { get; set; }

	/// <summary>
	/// Session start
	/// </summary>
	public DateTime SessionStart { get; set; }

    /// <summary>
    /// Usuario
    /// </summary>
    public NEUser? Usuario { get; set; }

	/// <summary>
	/// Claims
	/// </summary>
	public Dictionary<string, string> Claims { get; set; } = [];
}
