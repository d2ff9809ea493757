/*
 * Extension methods that point a DbContextOptionsBuilder at SQL Server, and one that strips shared
 * indentation from multi-line SQL text. The connection string comes either from an explicit string
 * or from the configuration entry named by DefaultConnectionName. The three configuration-based
 * overloads all go through GetDefaultConnectionString, so changing the constant changes all of
 * them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.Text.RegularExpressions;

namespace Kernel.Helpers.Extensions;

public static class DataExtensions
{
    public const string DefaultConnectionName = "DefaultConnection";

    public static string GetDefaultConnectionString(this IConfiguration configuration)
    {
        return configuration.GetConnectionString(DefaultConnectionName);
    }

    public static DbContextOptionsBuilder ConfigureOptions(this IConfiguration configuration, DbContextOptionsBuilder options, Action<Microsoft.EntityFrameworkCore.Infrastructure.SqlServerDbContextOptionsBuilder> sqlServerOptionsAction = null)
    {
        return options.UseSqlServer(configuration.GetDefaultConnectionString(), sqlServerOptionsAction);
    }

    public static DbContextOptionsBuilder ConfigureOptions(this DbContextOptionsBuilder options, IConfiguration configuration, Action<Microsoft.EntityFrameworkCore.Infrastructure.SqlServerDbContextOptionsBuilder> sqlServerOptionsAction = null)
    {
        return options.UseSqlServer(configuration.GetDefaultConnectionString(), sqlServerOptionsAction);
    }

    public static DbContextOptionsBuilder ConfigureOptions(this DbContextOptionsBuilder options, string connectionString, Action<Microsoft.EntityFrameworkCore.Infrastructure.SqlServerDbContextOptionsBuilder> sqlServerOptionsAction = null)
    {
        return options.UseSqlServer(connectionString, sqlServerOptionsAction);
    }

    public static DbContextOptionsBuilder<TContext> ConfigureOptions<TContext>(this DbContextOptionsBuilder<TContext> options, IConfiguration configuration, Action<Microsoft.EntityFrameworkCore.Infrastructure.SqlServerDbContextOptionsBuilder> sqlServerOptionsAction = null)
        where TContext : DbContext
    {
        return options.UseSqlServer(configuration.GetDefaultConnectionString(), sqlServerOptionsAction);
    }

    public static string TrimSqlQuery(this string sqlQuery)
    {
        // The indentation is the first whitespace run before a word character; for "\r\n
        // SELECT" that is four spaces.
        string spaces = Regex.Match(sqlQuery, @"(\r\n)?(\s+)\w")?.Groups[2]?.Value ?? "                ";
        // Each line that starts with that indentation and ends in \r\n is reduced to its content,
        // and a trailing run of spaces at the end of the string is consumed too. Text using only
        // \n line endings does not match and comes back unchanged.
        string regexStr = $@"(\r\n)?{spaces}(.*)\r\n( +$)?";
        return Regex.Replace(sqlQuery, regexStr, "$2\r\n");
    }
    
}
