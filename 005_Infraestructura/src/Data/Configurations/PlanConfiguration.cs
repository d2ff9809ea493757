/*
 * Maps Plan to producto.pla_Plan, keyed by PlanId, with each plan tied to one Producto through
 * fk_pla_prd.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace Infraestructura.Data.Configurations;
public class PlanConfiguration : IEntityTypeConfiguration<Plan>
{
public void Configure(EntityTypeBuilder<Plan> entity)
		{
			entity.HasKey(e => e.PlanId).HasName("pk_Plan");
			entity.ToTable("pla_Plan", "producto", tb => tb.HasComment("Planes diponibles para este producto"));
			entity.Property(e => e.PlanId).HasComment("Identificador unico interno del plan");
			entity.Property(e => e.Descripcion).HasComment("Descripción detallada del plan");
			entity.Property(e => e.Nombre).HasComment("Nombre del plan");
			entity.Property(e => e.ProductoId).HasComment("Identificador del Producto");
			// Producto exposes the inverse Plan collection. ClientSetNull leaves database rows in
			// place, so the constraint can reject removing a product that still has untracked
			// plans.
			entity.HasOne(d => d.Producto).WithMany(p => p.Plan)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pla_prd");
		}}
