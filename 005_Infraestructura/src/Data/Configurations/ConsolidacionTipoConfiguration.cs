/*
 * Maps the ConsolidacionTipo catalog to producto.cti_ConsolidacionTipo, with a named primary key
 * and table and column comments.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Infraestructura.Models.POCO;

namespace Infraestructura.Data.Configurations;

public class ConsolidacionTipoConfiguration : IEntityTypeConfiguration<ConsolidacionTipo>
{
    public void Configure(EntityTypeBuilder<ConsolidacionTipo> entity)
    {
        entity.HasKey(e => e.ConsolidacionTipoId).HasName("pk_ConsolidacionTipo");

        entity.ToTable("cti_ConsolidacionTipo", "producto", tb => tb.HasComment("Catálogo para el tipo de consolidación"));

        // With ValueGeneratedNever the application must supply every ConsolidacionTipoId on
        // insert; EF Core will not expect the database to generate it.
        entity.Property(e => e.ConsolidacionTipoId).ValueGeneratedNever().HasComment("Identificador unico interno del tipo de consolidación");
        entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
        entity.Property(e => e.Nombre).HasComment("Nombre del tipo de consolidación");
    }
}
