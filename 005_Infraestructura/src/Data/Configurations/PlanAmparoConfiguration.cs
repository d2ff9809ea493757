/*
 * Maps PlanAmparo to producto.pam_PlanAmparo as a link between a plan and an amparo, each joined
 * by its own foreign key, with an EsPrincipal flag on the pairing.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace Infraestructura.Data.Configurations;
public class PlanAmparoConfiguration : IEntityTypeConfiguration<PlanAmparo>
{
public void Configure(EntityTypeBuilder<PlanAmparo> entity)
		{
			entity.HasKey(e => e.PlanAmparoId).HasName("pk_PlanAmparo");
			entity.ToTable("pam_PlanAmparo", "producto", tb => tb.HasComment("Amparos asociados al plan"));
			entity.Property(e => e.PlanAmparoId).HasComment("Identificador unico interno del amparo para el plan");
			entity.Property(e => e.AmparoId).HasComment("Identificador de pla_Plan");
			entity.Property(e => e.EsPrincipal).HasComment("Si es o no obligatorio principal");
			entity.Property(e => e.PlanId).HasComment("Identificador de amp_Amparo");
			// With ClientSetNull, deleting a plan or an amparo clears the foreign key only on
			// PlanAmparo rows loaded in the context. The database constraint itself does not
			// cascade.
			entity.HasOne(d => d.Amparo).WithMany(p => p.PlanAmparo)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pam_amp");
			entity.HasOne(d => d.Plan).WithMany(p => p.PlanAmparo)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pam_pla");
		}}
