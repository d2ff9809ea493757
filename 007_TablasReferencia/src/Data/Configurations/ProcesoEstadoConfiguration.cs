/*
 * Maps the process-state catalog ProcesoEstado to pet_ProcesoEstado in the default schema, with
 * descriptions on its key and name.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class ProcesoEstadoConfiguration : IEntityTypeConfiguration<ProcesoEstado>
    {
        public void Configure(EntityTypeBuilder<ProcesoEstado> entity)
        {
            entity.ToTable("pet_ProcesoEstado", tb => tb.HasComment("Catálogo de estodos del proceso de cargue"));

            // ValueGeneratedNever means the database does not produce the key, so each state must
            // be inserted with its ProcesoEstadoId already set.
            entity.Property(e => e.ProcesoEstadoId).ValueGeneratedNever().HasComment("Llave primaria");

            entity.Property(e => e.Nombre).HasComment("Estado de cargue");
        }
    }

}
