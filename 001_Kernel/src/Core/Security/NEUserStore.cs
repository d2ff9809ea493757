/*
 * Adapts NEUserManager to the ASP.NET Core Identity user store. Name lookup goes to the security
 * backend. The name accessors read or write the ApplicationUser in memory without persisting
 * anything, and members not overridden fall back to UserStore.
 */
namespace Kernel.Core.Security;

/// <inheritdoc/>
public class NEUserStore(NEUserManager userManager) : UserStore
{
	private readonly NEUserManager _userManager = userManager;

	/// <inheritdoc />
	public override Task<ApplicationUser> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken)
	{
		// Cancellation is honored only before the lookup; the backend call itself is synchronous
		// and its result is wrapped in a completed task.
		cancellationToken.ThrowIfCancellationRequested();

		return Task.FromResult(_userManager.FindByName(normalizedUserName));
	}

	///<inheritdoc/>
	public override Task<string> GetNormalizedUserNameAsync(ApplicationUser user, CancellationToken cancellationToken)
	{
		return Task.FromResult(user.NormalizedUserName);
	}

	///<inheritdoc/>
	public override Task<string> GetUserIdAsync(ApplicationUser user, CancellationToken cancellationToken)
	{
		// El id del usuario de seguridad: IdentityUser pone un Guid nuevo en cada ApplicationUser.
		return Task.FromResult(user.Usuario.Id.ToString());
	}

	///<inheritdoc/>
	public override Task<string> GetUserNameAsync(ApplicationUser user, CancellationToken cancellationToken)
	{
		return Task.FromResult(user.UserName);
	}

	///<inheritdoc/>
	public override Task SetNormalizedUserNameAsync(ApplicationUser user, string normalizedName, CancellationToken cancellationToken)
	{
		// Only sets the property on this instance; nothing is stored, so the value lasts as long
		// as the object.
		user.NormalizedUserName = normalizedName;

		return Task.FromResult(0);
	}

	///<inheritdoc/>
	public override Task SetUserNameAsync(ApplicationUser user, string userName, CancellationToken cancellationToken)
	{
		user.UserName = userName;

		return Task.FromResult(0);
	}
}
