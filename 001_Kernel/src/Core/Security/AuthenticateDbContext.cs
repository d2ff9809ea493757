/*
 * Entity Framework Identity context storing ApplicationUser records, configured entirely by
 * injected options.
 */
namespace Kernel.Core.Security;

/// <summary>
/// <see cref="IdentityDbContext"/>
/// </summary>
class AuthenticateDbContext : IdentityDbContext<ApplicationUser>
{
	public AuthenticateDbContext(DbContextOptions<AuthenticateDbContext> options)
	: base(options)
	{
	}
}
