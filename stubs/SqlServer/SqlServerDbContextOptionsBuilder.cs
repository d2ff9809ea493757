// Stand-in for the SQL Server provider's options builder: the options the project sets are passed
// to Npgsql's.
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;

namespace Microsoft.EntityFrameworkCore.Infrastructure;

public class SqlServerDbContextOptionsBuilder(NpgsqlDbContextOptionsBuilder npgsql)
{
    public SqlServerDbContextOptionsBuilder UseQuerySplittingBehavior(QuerySplittingBehavior querySplittingBehavior)
    {
        npgsql.UseQuerySplittingBehavior(querySplittingBehavior);
        return this;
    }
}
