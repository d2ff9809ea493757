/*
 * Maps PaqueteProducto, which joins Paquete and Producto, to table ppr_PaqueteProducto in the
 * producto schema. The row has its own key, PaqueteProductoId, so in this mapping the pair of
 * PaqueteId and ProductoId is not itself a key. Each side reaches the join rows through its
 * PaqueteProducto collection.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public class PaqueteProductoConfiguration : IEntityTypeConfiguration<PaqueteProducto>
    {
        public void Configure(EntityTypeBuilder<PaqueteProducto> entity)
        {
            entity.HasKey(e => e.PaqueteProductoId).HasName("pk_PaqueteProducto");

            entity.ToTable("ppr_PaqueteProducto", "producto", tb => tb.HasComment("Productos asociados a un paquete"));

            entity.Property(e => e.PaqueteProductoId).HasComment("Identificador unico interno del producto de un paquete");
            entity.Property(e => e.PaqueteId).HasComment("Identificador del paquete");
            entity.Property(e => e.ProductoId).HasComment("Identificador del producto");

            // Both links use ClientSetNull, so deleting a package or a product never cascades into
            // these join rows at the database.
            entity.HasOne(d => d.Paquete).WithMany(p => p.PaqueteProducto)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ppr_paq");

            entity.HasOne(d => d.Producto).WithMany(p => p.PaqueteProducto)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ppr_pro");
        }
    }
}
