/*
 * Maps ProductoAtributo to producto.pra_ProductoAtributo, where each attribute belongs to one
 * product and has one type, each through a named foreign key.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace Infraestructura.Data.Configurations;
public class ProductoAtributoConfiguration : IEntityTypeConfiguration<ProductoAtributo>
{
public void Configure(EntityTypeBuilder<ProductoAtributo> entity)
		{
			entity.HasKey(e => e.ProductoAtributoId).HasName("pk_ProductoAtributo");
			entity.ToTable("pra_ProductoAtributo", "producto", tb => tb.HasComment("Atributos configurables para el producto"));
			entity.Property(e => e.ProductoAtributoId).HasComment("Identificador unico interno del atributo para producto");
			entity.Property(e => e.Nombre).HasComment("Nombre del atributo del producto");
			entity.Property(e => e.ProductoId).HasComment("Identificador del producto");
			// The column comment lists numeric, boolean and text as types. The values that are
			// allowed come from the table that Tipo maps to.
			entity.Property(e => e.TipoId).HasComment("Tipo de atributo (numérico, booleano, texto)");
			entity.HasOne(d => d.Producto).WithMany(p => p.ProductoAtributo)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pra_prd");
			// Both relationships use ClientSetNull, so deleting a product or a type does not
			// cascade to these rows in the database.
			entity.HasOne(d => d.Tipo).WithMany(p => p.ProductoAtributo)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pra_tip");
		}}
