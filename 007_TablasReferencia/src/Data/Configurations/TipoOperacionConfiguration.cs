/*
 * Maps TipoOperacion to top_TipoOperacion in the referencia schema. Its rows are the calculation
 * operations applied to measure columns when data is consolidated.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class TipoOperacionConfiguration : IEntityTypeConfiguration<TipoOperacion>
    {
        public void Configure(EntityTypeBuilder<TipoOperacion> entity)
        {
            entity.ToTable("top_TipoOperacion", "referencia", tb => tb.HasComment("Tabla que almacena el tipo de operación para cálculos, que se le aplicara a las columnas de tipo medida al realizar el consolidados de datos"));

            // Keys are never generated by the database, so each operation row must be inserted
            // with its TipoOperacionId set.
            entity.Property(e => e.TipoOperacionId).ValueGeneratedNever().HasComment("Identificador único para el tipo de operación");

            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de operación");
        }
    }

}
