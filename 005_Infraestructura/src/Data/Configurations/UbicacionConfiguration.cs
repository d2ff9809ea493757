/*
 * Maps the Ubicacion catalog to table ubi_Ubicacion in the workflow schema, with a named primary
 * key and database comments on the table and its columns.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class UbicacionConfiguration : IEntityTypeConfiguration<Ubicacion>
{
    public void Configure(EntityTypeBuilder<Ubicacion> entity)
    {
        entity.HasKey(e => e.UbicacionId).HasName("pk_UbicacionTipo");

        entity.ToTable("ubi_Ubicacion", "workflow", tb => tb.HasComment("Definición general de un tipo de localidad"));

        // ValueGeneratedNever leaves UbicacionId to the application: it must be set before
        // SaveChanges, since the database is not expected to produce it.
        entity.Property(e => e.UbicacionId)
            .ValueGeneratedNever()
            .HasComment("Identificador unico interno del tipo de localidad");
        entity.Property(e => e.Descripcion)
            .HasComment("Descripción detallada del tipo de localidad");
        entity.Property(e => e.Nombre)
            .HasComment("Nombre del tipo de localidad");

    }
}
