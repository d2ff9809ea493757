/*
 * Registers a DbContext of the caller's type against SQL Server, using the connection string from
 * GetDefaultConnectionString; query splitting, warning and logging settings are all applied in the
 * one options callback that AddDbContext runs.
 */
using Kernel.Helpers.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Infraestructura.Extensions;

public static class DbContextExtensions
{

    public static IServiceCollection ConfigureDbContext<TContext>(
        this IServiceCollection services,
        IConfiguration configuration)
        where TContext : DbContext
    {
        return services.AddDbContext<TContext>(options =>
        {
            // SingleQuery makes a query with several Include calls load as one SQL statement with
            // joins, rather than one statement per collection.
            options.UseSqlServer(configuration.GetDefaultConnectionString(),
                o => o.UseQuerySplittingBehavior(QuerySplittingBehavior.SingleQuery));

            options.ConfigureWarnings(w =>
            {
                // The multiple-collection-include event is raised as an exception instead of being
                // logged.
                w.Throw(RelationalEventId.MultipleCollectionIncludeWarning);
            });

            options.ConfigureWarnings(c =>
            {
                // Each executed SQL command is logged at Debug level.
                c.Log((RelationalEventId.CommandExecuted, LogLevel.Debug));
            });
        });
    }


}
