/*
 * Maps the ClaseInteres entity to the producto.cin_ClaseInteres table for EF Core, naming its key
 * and foreign-key constraint and storing descriptive table and column comments. Each ClaseInteres
 * links to one Producto, which lists them in its ClaseInteres collection.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Infraestructura.Models.POCO;

namespace Infraestructura.Data.Configurations;

public class ClaseInteresConfiguration : IEntityTypeConfiguration<ClaseInteres>
{
    public void Configure(EntityTypeBuilder<ClaseInteres> entity)
    {
        entity.HasKey(e => e.ClaseInteresId).HasName("pk_ClaseInteres");

        entity.ToTable("cin_ClaseInteres", "producto", tb => tb.HasComment("Clasificación jerárquica de intereses asegurados en cada producto"));

        entity.Property(e => e.ClaseInteresId).HasComment("Identificador unico interno de la clase de interés");
        entity.Property(e => e.Descripcion).HasComment("Descripción detallada de la clase de interés");
        entity.Property(e => e.Nombre).HasComment("Nombre de la clase de interés");
        entity.Property(e => e.ProductoId).HasComment("Identificador del producto.");

        // ClientSetNull gives the database constraint no delete action; EF Core itself nulls
        // ProductoId on tracked dependents when their Producto is deleted.
        entity.HasOne(d => d.Producto).WithMany(p => p.ClaseInteres).OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_cin_pro");
    }
}
