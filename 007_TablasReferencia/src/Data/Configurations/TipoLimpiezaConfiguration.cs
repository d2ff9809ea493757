/*
 * Maps the cleaning-type catalog TipoLimpieza to tli_TipoLimpieza in the referencia schema, with
 * descriptions on its key and name.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class TipoLimpiezaConfiguration : IEntityTypeConfiguration<TipoLimpieza>
    {
        public void Configure(EntityTypeBuilder<TipoLimpieza> entity)
        {
            entity.ToTable("tli_TipoLimpieza", "referencia", tb => tb.HasComment("Tabla que almacena los tipos de limpieza"));

            // ValueGeneratedNever leaves key assignment to the caller, so inserting a row without
            // TipoLimpiezaId set does not get a database-generated value.
            entity.Property(e => e.TipoLimpiezaId).ValueGeneratedNever().HasComment("Identificador único para los tipos de limpieza");

            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de limpieza");
        }
    }


}
