/*
 * Maps Paquete, a bundle of products sold together, to table paq_Paquete in the producto schema,
 * with a named primary key and comments on the table and its columns. No relationships are
 * declared here, because the link to products is configured from PaqueteProducto.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public class PaqueteConfiguration : IEntityTypeConfiguration<Paquete>
    {
        public void Configure(EntityTypeBuilder<Paquete> entity)
        {
            entity.HasKey(e => e.PaqueteId).HasName("pk_Paquete");

            entity.ToTable("paq_Paquete", "producto", tb => tb.HasComment("Paquetes de productos que se pueden vender en conjunto y generar un solo slip para el paquete"));

            entity.Property(e => e.PaqueteId).HasComment("Identificador unico interno del paquete");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada del paquete");
            entity.Property(e => e.Nombre).HasComment("Nombre del paquete");
        }
    }
}
