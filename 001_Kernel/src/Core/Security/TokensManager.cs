namespace Kernel.Core.Security;

/// <summary>
/// Tokens are keyed by the raw LoginToken.Guid string, but lookups and removals use
/// Guid.ToString(), which is lowercase with hyphens. A Guid stored in uppercase or with braces is
/// never found, because the dictionary compares keys case-sensitively.
/// </summary>
public class TokensManager(ILogger<TokensManager> logger): IDisposable
{
	private readonly ILogger<TokensManager> _logger = logger;
	private bool _disposed;

	protected ConcurrentDictionary<string, LoginToken> Tokens { get; } = [];

	public LoginToken FindToken(IIdentity identity)
	{
		return FindToken(FindGuid(identity));
	}

	public LoginToken FindToken(Guid? guid)
	{
		if (!guid.HasValue) 
			return null;

		// Guid.Empty is rejected with a warning, while a missing value returns null silently.
		if (guid == Guid.Empty || string.IsNullOrEmpty(guid.ToString()))
		{
			_logger.LogWarning("El guid especificado es inválido");
			return null;
		}

		if (Tokens.TryGetValue(guid.ToString(), out var token))
		{
			return token;
		}

		return null;
	}

	public bool AddToken(LoginToken loginToken)
	{
		// Rejects a null token, an empty Guid string and the Guid.Empty string.
		if (loginToken == null || string.IsNullOrEmpty(loginToken.Guid) || loginToken.Guid == Guid.Empty.ToString())
			return false;

		bool result;

		// An existing entry is replaced. If another thread changes the entry between TryGetValue
		// and TryUpdate, or adds one before TryAdd, the call returns false and is logged, not
		// retried.
		if (Tokens.TryGetValue(loginToken.Guid, out var token))
		{
			result = Tokens.TryUpdate(loginToken.Guid, loginToken, token);
		}
		else
		{
			result = Tokens.TryAdd(loginToken.Guid, loginToken);
		}

		if (!result)
		{
			_logger.LogError("No se pudo adicionar el token {token} para el usuario {userName}", loginToken.Guid, loginToken.UserName);
		}

		return result;
	}

	public bool RemoveToken(IIdentity identity)
	{
		return RemoveToken(FindGuid(identity)); 
	}

	public bool RemoveToken(Guid? guid)
	{
		// A null guid returns false.
		if (string.IsNullOrEmpty(guid?.ToString()))
			return false;

		return Tokens.TryRemove(guid?.ToString() ?? string.Empty, out var _);
	}

	public void ClearTokens()
	{
		Tokens.Clear();
	}

	protected Guid? FindGuid(IIdentity identity)
	{
		if (identity is ClaimsIdentity claimIdentity)
		{
			// Only the NameIdentifier claim is read. new Guid throws FormatException when its
			// value is not a Guid.
			var claim = claimIdentity.Claims.FirstOrDefault(x => x.Type == ClaimTypes.NameIdentifier);

			if (claim != null)
				return new Guid(claim.Value);
		}
		else if (identity != null)
		{
			_logger.LogWarning("FindGuid: El usuario especificado es inválido");
		}

		return null;
	}

	internal virtual void Dispose(bool disposing)
	{
		/*
		 * 
		 * Disposing: If true, the method was called directly from the application code and we can safely
			release both managed and unmanaged resources. This path is taken when you explicitly call Dispose()
			on your object.
		 * 
		 */
		if (!_disposed)
		{
			// Tokens are cleared on both paths, including from the finalizer.
			_disposed = true;
			_logger.LogInformation("Disposing TokensManager");

			// Clean Up Managed Resources.
			Tokens.Clear();

			if (disposing)
			{
				// Force garbage collection to release managed memory.
				GC.Collect();

				// Wait for all finalizers to complete before considering the object fully disposed
				GC.WaitForPendingFinalizers();

				// Optional, If you want to force a second collection to clean up the Finalization Queue or
				// any objects that became unreachable as a result of finalization.
				GC.Collect();
			}
		}
	}

	/// <inheritdoc/>
	~TokensManager()
	{
		// This destructor is a fail-safe. It only runs if Dispose() was never called.
		Dispose(disposing: false);
	}

	/// <inheritdoc cref="IDisposable.Dispose"/>
	public void Dispose()
	{
		/*
		 * Clean up both managed and unmanaged resources instantly. You can safely reference and dispose other
			managed resources within this method.
		 */
		Dispose(disposing: true);
		/*
		 * 
		 * GC.SuppressFinalize(this): This tells the garbage collector that our object's cleanup has been
			done properly, so it doesn't need to clean up the object itself. This makes your application
			more efficient.
		 * 
		 */
		GC.SuppressFinalize(this);
	}
}
