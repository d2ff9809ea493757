// Stand-in for Microsoft.EntityFrameworkCore.SqlServer: SQL Server can't run here, so UseSqlServer
// hands the context to PostgreSQL through Npgsql.EntityFrameworkCore.PostgreSQL, with SQL Server's
// model conventions (see SqlServerModelConvention).
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore;

public static class SqlServerDbContextOptionsExtensions
{
    public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString, Action<SqlServerDbContextOptionsBuilder> sqlServerOptionsAction = null)
    {
        ((IDbContextOptionsBuilderInfrastructure)optionsBuilder).AddOrUpdateExtension(new SqlServerOptionsExtension());
        return optionsBuilder.UseNpgsql(connectionString, npgsql => sqlServerOptionsAction?.Invoke(new SqlServerDbContextOptionsBuilder(npgsql)));
    }

    public static DbContextOptionsBuilder<TContext> UseSqlServer<TContext>(this DbContextOptionsBuilder<TContext> optionsBuilder, string connectionString, Action<SqlServerDbContextOptionsBuilder> sqlServerOptionsAction = null)
        where TContext : DbContext
    {
        return (DbContextOptionsBuilder<TContext>)UseSqlServer((DbContextOptionsBuilder)optionsBuilder, connectionString, sqlServerOptionsAction);
    }
}
