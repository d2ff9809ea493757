/*
 * Base Identity user store. Lookups by id or name complete with a null user, Dispose only
 * suppresses finalization, and the other members throw NotImplementedException. Every member is
 * virtual so a derived store replaces the ones it supports.
 */
namespace Kernel.Core.Security;

/// <inheritdoc cref="IUserStore{ApplicationUser}"/>
public class UserStore : IUserStore<ApplicationUser>
{
    /// <inheritdoc/>
    public virtual Task<IdentityResult> CreateAsync(ApplicationUser user, CancellationToken cancellationToken)
    {
        // Creating users through this store throws. NEUserStore does not override CreateAsync, so
        // user creation is not available through it either.
        throw new NotImplementedException();
    }

	/// <inheritdoc/>
	public virtual Task<IdentityResult> DeleteAsync(ApplicationUser user, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public virtual void Dispose()
    {
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc/>
    public virtual Task<ApplicationUser> FindByIdAsync(string userId, CancellationToken cancellationToken)
    {
        // A null user means not found to Identity, so lookups by id never match unless a subclass
        // overrides this.
        return Task.FromResult((ApplicationUser)null);
    }

    /// <inheritdoc/>
    public virtual Task<ApplicationUser> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken)
    {
        return Task.FromResult((ApplicationUser)null);
    }

    /// <inheritdoc/>
    public virtual Task<string> GetNormalizedUserNameAsync(ApplicationUser user, CancellationToken cancellationToken)
    {
        // Throws unless overridden; NEUserStore replaces this and the name and id accessors below.
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public virtual Task<string> GetUserIdAsync(ApplicationUser user, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public virtual Task<string> GetUserNameAsync(ApplicationUser user, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public virtual Task SetNormalizedUserNameAsync(ApplicationUser user, string normalizedName, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public virtual Task SetUserNameAsync(ApplicationUser user, string userName, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }

    /// <inheritdoc/>
    public virtual Task<IdentityResult> UpdateAsync(ApplicationUser user, CancellationToken cancellationToken)
    {
        throw new NotImplementedException();
    }
}
