/*
 * Maps the ControlCaptura catalog to producto.cca_ControlCaptura, naming its primary key and
 * commenting the table and columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Infraestructura.Models.POCO;

namespace Infraestructura.Data.Configurations;

public class ControlCapturaConfiguration : IEntityTypeConfiguration<ControlCaptura>
{
    public void Configure(EntityTypeBuilder<ControlCaptura> entity)
    {
        entity.HasKey(e => e.ControlCapturaId).HasName("pk_ControlCaptura");

        entity.ToTable("cca_ControlCaptura", "producto", tb => tb.HasComment("Catálogo para el tipo de control de captura"));

        // ValueGeneratedNever makes callers set ControlCapturaId themselves before saving, since
        // EF Core will not treat the key as database-generated.
        entity.Property(e => e.ControlCapturaId).ValueGeneratedNever().HasComment("Identificador unico interno del tipo de control de captura");
        entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
        entity.Property(e => e.Nombre).HasComment("Nombre del tipo de control de captura");
    }
}
