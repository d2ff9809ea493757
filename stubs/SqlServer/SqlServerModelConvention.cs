// Stand-in for SQL Server's model conventions under UseSqlServer: SQL Server compares names
// regardless of case and PostgreSQL folds them to lower case, so every table, view, schema,
// column, key, foreign key and index name of the model is lower case; DateTime columns are
// SQL Server's datetime, a timestamp without time zone.
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.EntityFrameworkCore;

/// <summary>
/// UseSqlServer adds SqlServerOptionsExtension, whose ApplyServices registers
/// SqlServerConventionSetPlugin, and the plugin inserts SqlServerModelConvention at the head of the
/// model-finalizing conventions, so it runs on the built model before the rest of them. Only
/// DateTime or DateTime? properties that have no column type, or the type "datetime" in any case,
/// are remapped; any other type set on them is left as it is.
/// </summary>
internal sealed class SqlServerModelConvention : IModelFinalizingConvention
{
    public void ProcessModelFinalizing(IConventionModelBuilder modelBuilder, IConventionContext<IConventionModelBuilder> context)
    {
        foreach (var entidad in modelBuilder.Metadata.GetEntityTypes())
        {
            if (entidad.GetTableName() is { } tabla) entidad.SetTableName(tabla.ToLowerInvariant());
            if (entidad.GetViewName() is { } vista) entidad.SetViewName(vista.ToLowerInvariant());
            if (entidad.GetSchema() is { } esquema) entidad.SetSchema(esquema.ToLowerInvariant());
            if (entidad.GetViewSchema() is { } esquemaVista) entidad.SetViewSchema(esquemaVista.ToLowerInvariant());
            foreach (var propiedad in entidad.GetDeclaredProperties())
            {
                if (propiedad.GetColumnName() is { } columna) propiedad.SetColumnName(columna.ToLowerInvariant());
                if ((Nullable.GetUnderlyingType(propiedad.ClrType) ?? propiedad.ClrType) == typeof(DateTime)
                    && (propiedad.GetColumnType() is null || propiedad.GetColumnType().Equals("datetime", StringComparison.OrdinalIgnoreCase)))
                    propiedad.SetColumnType("timestamp without time zone");
            }
            foreach (var llave in entidad.GetDeclaredKeys())
                if (llave.GetName() is { } nombre) llave.SetName(nombre.ToLowerInvariant());
            foreach (var foranea in entidad.GetDeclaredForeignKeys())
                if (foranea.GetConstraintName() is { } nombre) foranea.SetConstraintName(nombre.ToLowerInvariant());
            foreach (var indice in entidad.GetDeclaredIndexes())
                if (indice.GetDatabaseName() is { } nombre) indice.SetDatabaseName(nombre.ToLowerInvariant());
        }
    }
}

internal sealed class SqlServerConventionSetPlugin : IConventionSetPlugin
{
    public ConventionSet ModifyConventions(ConventionSet conventionSet)
    {
        conventionSet.ModelFinalizingConventions.Insert(0, new SqlServerModelConvention());
        return conventionSet;
    }
}

internal sealed class SqlServerOptionsExtension : IDbContextOptionsExtension
{
    public DbContextOptionsExtensionInfo Info => new ExtensionInfo(this);

    public void ApplyServices(IServiceCollection services) => services.AddSingleton<IConventionSetPlugin, SqlServerConventionSetPlugin>();

    public void Validate(IDbContextOptions options) { }

    private sealed class ExtensionInfo(IDbContextOptionsExtension extension) : DbContextOptionsExtensionInfo(extension)
    {
        public override bool IsDatabaseProvider => false;
        public override string LogFragment => "UseSqlServer ";
        public override int GetServiceProviderHashCode() => 0;
        public override bool ShouldUseSameServiceProvider(DbContextOptionsExtensionInfo other) => other is ExtensionInfo;
        public override void PopulateDebugInfo(IDictionary<string, string> debugInfo) { }
    }
}

public static class SqlServerKeyBuilderExtensions
{
    /// <summary>SQL Server's page fill factor for the key's index; PostgreSQL's default is kept.</summary>
    public static KeyBuilder HasFillFactor(this KeyBuilder keyBuilder, int fillFactor) => keyBuilder;
}
