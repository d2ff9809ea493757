/*
 * Maps the FuenteDatos entity to the table fda_FuenteDatos in the referencia schema. It also
 * attaches database descriptions to the table and to its identifier and name columns.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class FuenteDatosConfiguration : IEntityTypeConfiguration<FuenteDatos>
    {
        public void Configure(EntityTypeBuilder<FuenteDatos> entity)
        {
            // The HasComment texts become database metadata when migrations create the table; they
            // do not change queries or validation.
            entity.ToTable("fda_FuenteDatos", "referencia", tb => tb.HasComment("Tabla donde se almacenan las fuentes de bases de datos"));

            entity.Property(e => e.FuenteDatosId).HasComment("Identificador único para cada fuente de base de datos");

            entity.Property(e => e.Nombre).HasComment("Nombre de la fuente de base de datos");
        }
    }

}
