/*
 * Checks users against the security backend for login and authorization. Every public check goes
 * through the private VerifyUser. It takes a cached CUsuarioEx from _loggedUsers when one is
 * present, or creates one tagged with the caller's IP, then asks it to validate the name; a result
 * of 1 means valid. Successful lookups are wrapped as an NEUser inside an ApplicationUser, and
 * failures return null or false.
 */
namespace Kernel.Core.Security;

public class NEUserManager : IDisposable
{

	private readonly string _connectionString;
	private SqlConnection _securityConection;
	private readonly ILogger<NEUserManager> _logger;
	private readonly IHttpContextAccessor _contextAccessor;
	private readonly ConcurrentDictionary<string, CUsuarioEx> _loggedUsers = [];
	private bool _disposed;

	public NEUserManager(IConfiguration configuration, ILogger<NEUserManager> logger, IHttpContextAccessor contextAccessor)
	{
		_connectionString = configuration.GetConnectionString("SeguridadConnection");
		// Registers SecurityConection as the backend's connection factory, so the connection
		// string read above is used each time the backend asks for a connection.
		CConexion.asignarProveedor(new connectionProvider(SecurityConection));
		_logger = logger;
		_contextAccessor = contextAccessor;
	}

	public ApplicationUser FindByName(string userName)
	{
		if (VerifyUser(userName, out var usuario))
		{
			var user = new NEUser();
			user.FillData(usuario);

			return new ApplicationUser(userName, user);
		}

		return null;
	}

	public ApplicationUser CheckPassword(string userName, string password)
	{
		if (VerifyUser(userName, out var usuario))
		{
			// The password is checked only after the name has validated. A wrong password logs an
			// error and falls through to return null.
			if (usuario.autenticar(userName, password,true))
			{
				usuario.autenticado = true;
				_logger!.LogInformation("CheckPassword for user {UserName} was OK", userName);
				usuario.FillData();

				var user = new NEUser();
				user.FillData(usuario);

				return new ApplicationUser(userName, user);
			}
			else
			{
				_logger.LogError("Invalid password for user {UserName}", userName);
			}
		}

		return null;
	}

	public bool VerifyUser(string userName)
	{
		return VerifyUser(userName, out _);
	}

	public bool IsAuthorized(string userName, Kernel.WebAPI.WebService pluginService)
	{
		_logger.LogDebug(
			"Verificando usuario; userName={userName}; webService={webService}",
			userName,
			pluginService != null);

		if (string.IsNullOrEmpty(userName) || pluginService == null)
			return false;

		// El usuario debe existir y tener entre sus operaciones el permiso del servicio.
		if (!VerifyUser(userName, out var usuario))
			return false;

		// FillData builds the Operations list, which is null on a freshly created CUsuarioEx, so
		// it must run before the Contains check.
		usuario.FillData();
		return usuario.Operations.Contains(pluginService.ModuleService.PermissionId);
	}

	private bool VerifyUser(string userName, out CUsuarioEx usuario)
	{
		if (!_loggedUsers.TryGetValue(userName, out usuario))
		{
			// On a cache miss the new user needs a current HttpContext to read the IP; the
			// null-conditional only covers a missing remote address.
			usuario = new CUsuarioEx
			{
				ip = _contextAccessor.HttpContext.Connection.RemoteIpAddress?.ToString(),
			};
		}

		var resultado = usuario.validarUsuario(userName);

		if (resultado != 1)
			_logger.LogError( "Invalid username {UserName}", userName);
		else
			_logger.LogInformation( "VerifyUser for user {UserName} was OK", userName);

		return resultado == 1;
	}

	private SqlConnection SecurityConection()
	{
		// Cada llamada tiene su propia conexión, y quien la pide la cierra: el proveedor es de todas
		// las peticiones, así que cerrar la anterior cortaría la consulta de otra petición.
		return new SqlConnection(_connectionString);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			_disposed = true;

			if (disposing)
			{
				// The user cache is cleared only on the disposing path; the finalizer path does
				// nothing beyond setting the flag.
				_logger.LogInformation("Dispose NEUserManager; loggedUsers={count}", _loggedUsers.Count);
				_securityConection?.Close();
				_securityConection = null;
				_loggedUsers.Clear();

				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
		}
	}

	/// <inheritdoc/>
	~NEUserManager()
	{
		Dispose(false);
	}

	/// <inheritdoc cref="IDisposable.Dispose"/>
	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}
}
