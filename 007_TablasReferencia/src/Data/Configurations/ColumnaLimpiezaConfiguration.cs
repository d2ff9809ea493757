/*
 * Maps ColumnaLimpieza, a link row tying one ConfiguracionColumna to one TipoLimpieza, to
 * cli_ColumnaLimpieza in the referencia schema, with column comments and two named foreign keys.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TablasReferencia.Models.POCO;
namespace TablasReferencia.Data.Configurations;
public class ColumnaLimpiezaConfiguration : IEntityTypeConfiguration<ColumnaLimpieza>
{
    public void Configure(EntityTypeBuilder<ColumnaLimpieza> entity)
    {
        entity.ToTable("cli_ColumnaLimpieza", "referencia", tb => tb.HasComment("Tabla que almacena las relaciones de los tipos de limpieza que se aplicaran a las columnas de una configuración de base datos"));

        entity.Property(e => e.ColumnaLimpiezaId).HasComment("Identificador único de la tabla cli_ColumnaLimpieza");
        entity.Property(e => e.ConfiguracionColumnaId).HasComment("Campo que relaciona una columna de configuración de base de datos");
        entity.Property(e => e.TipoLimpiezaId).HasComment("Campo que relaciona el tipo de limpieza que se le aplicara a una columna de una configuración de base de datos");

        // ClientSetNull keeps the database from cascading: deleting a column configuration fails
        // while link rows still point to it, unless the key is nullable and the rows are loaded,
        // in which case EF nulls it first.
        entity.HasOne(d => d.ConfiguracionColumna).WithMany(p => p.ColumnaLimpieza)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_cli_cco");

        // The cleaning type follows the same non-cascading delete rule.
        entity.HasOne(d => d.TipoLimpieza).WithMany(p => p.ColumnaLimpieza)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_cli_tli");
    }
}
