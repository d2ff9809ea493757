/*
 * Maps the process-type catalog ProcesoTipo to pti_ProcesoTipo in the default schema, with
 * descriptions on its key and name.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class ProcesoTipoConfiguration : IEntityTypeConfiguration<ProcesoTipo>
    {
        public void Configure(EntityTypeBuilder<ProcesoTipo> entity)
        {
            entity.ToTable("pti_ProcesoTipo", tb => tb.HasComment("Tipo de proceso"));

            // The key is not generated, so every type row needs an explicit ProcesoTipoId, and
            // Proceso rows point to these fixed values.
            entity.Property(e => e.ProcesoTipoId).ValueGeneratedNever().HasComment("Llave de primaria");

            entity.Property(e => e.Nombre).HasComment("Tipo de proceso");
        }
    }

}
