/*
 * Maps the UnidadTipo catalog to table uti_UnidadTipo in the producto schema, with a named primary
 * key and database comments on the table and its columns.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class UnidadTipoConfiguration : IEntityTypeConfiguration<UnidadTipo>
{
    public void Configure(EntityTypeBuilder<UnidadTipo> entity)
    {
        entity.HasKey(e => e.UnidadTipoId).HasName("pk_UnidadTipo");

        entity.ToTable("uti_UnidadTipo", "producto", tb => tb.HasComment("Catálogo para el tipo de unidad"));

        // ValueGeneratedNever means every new UnidadTipo needs UnidadTipoId set by the caller; EF
        // Core inserts that value as given.
        entity.Property(e => e.UnidadTipoId)
            .ValueGeneratedNever()
            .HasComment("Identificador unico interno del tipo de unidad");
        entity.Property(e => e.Descripcion)
            .HasComment("Descripción detallada");
        entity.Property(e => e.Nombre)
            .HasComment("Nombre del tipo de unidad");

    }
}
