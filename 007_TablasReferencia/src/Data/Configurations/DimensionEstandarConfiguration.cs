/*
 * Maps DimensionEstandar to des_DimensionEstandar in the referencia schema, adds column comments
 * and links each dimension to one Catalogo through FK_des_cat.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TablasReferencia.Models.POCO;
namespace TablasReferencia.Data.Configurations;
public class DimensionEstandarConfiguration : IEntityTypeConfiguration<DimensionEstandar>
{
    public void Configure(EntityTypeBuilder<DimensionEstandar> entity)
    {
        entity.ToTable("des_DimensionEstandar", "referencia", tb => tb.HasComment("Tabla donde se almacenaran las dimensiones estandar que serviran para  creación de reportes con varias tablas de base de datos"));

        entity.Property(e => e.DimensionEstandarId).HasComment("Identificador único de una dimensión estándar");
        entity.Property(e => e.CatalogoId).HasComment("Id del catálogo asociado");
        entity.Property(e => e.Nombre).HasComment("Nombre de la dimensión estándar");

        // With no OnDelete, deleting a Catalogo cascades to its dimensions when CatalogoId is
        // required; otherwise EF sets it to null on the tracked dimensions.
        entity.HasOne(d => d.Catalogo).WithMany(p => p.DimensionEstandar)
            .HasConstraintName("FK_des_cat");
    }
}
