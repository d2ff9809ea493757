/*
 * Maps TipoColumna, the catalog of data kinds a column may hold, to tco_TipoColumna in the
 * referencia schema. It describes the key, name and SQL type columns.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class TipoColumnaConfiguration : IEntityTypeConfiguration<TipoColumna>
    {
        public void Configure(EntityTypeBuilder<TipoColumna> entity)
        {
            entity.ToTable("tco_TipoColumna", "referencia", tb => tb.HasComment("Tabla que almacena los tipos de columna, esto quiere decir que almacena que tipo de datos podra almacenar una columna por ejemplo si se puede almacenar números o fechas"));

            // Keys are assigned by the caller, not the database, so inserts must supply
            // TipoColumnaId.
            entity.Property(e => e.TipoColumnaId).ValueGeneratedNever().HasComment("Identificador único de los tipos de columna");

            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de columna");

            // TipoSql is stored as plain data, a SQL type name kept alongside the display name.
            entity.Property(e => e.TipoSql).HasComment("Tipo de dato sql");
        }
    }

}
