/*
 * Maps the Paso entity to the workflow.pas_Paso table, with column comments and five foreign keys
 * to role, step type, step location, workflow and sub-workflow.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace Infraestructura.Data.Configurations;
public class PasoConfiguration : IEntityTypeConfiguration<Paso>
{
public void Configure(EntityTypeBuilder<Paso> entity)
		{
			entity.HasKey(e => e.PasoId).HasName("pk_Actividad");
			entity.ToTable("pas_Paso", "workflow", tb => tb.HasComment("Definición de los pasos que componen un Workflow de negocio"));
			entity.Property(e => e.PasoId).HasComment("Identificador unico interno del paso");
			entity.Property(e => e.Descripcion).HasComment("Descripción detallada del paso");
			entity.Property(e => e.Nombre).HasComment("Nombre del paso");
			entity.Property(e => e.RolId).HasComment("Identificador del rol.");
			entity.Property(e => e.SubWorkflowId).HasComment("Identificador del subproceso.");
			entity.Property(e => e.TipoPasoId).HasComment("Identificador del Tipo de Paso");
			entity.Property(e => e.UbicacionPasoId).HasComment("Identificador del la ubicación del paso.");
			entity.Property(e => e.WorkflowId).HasComment("Identificador del proceso.");
			// ClientSetNull adds no cascading action in the database. When a principal is deleted,
			// EF Core nulls the foreign key only on dependents it is tracking, so rows it has not
			// loaded can make the delete fail at the constraint.
			entity.HasOne(d => d.Rol).WithMany(p => p.Paso)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pas_rol");
			// No OnDelete call here, so EF Core's default applies: ClientSetNull if SubWorkflowId
			// is nullable, Cascade if it is required.
			entity.HasOne(d => d.SubWorkflow).WithMany(p => p.PasoSubWorkflow).HasConstraintName("fk_pas_wor_SubWorkflow");
			entity.HasOne(d => d.TipoPaso).WithMany(p => p.Paso)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pas_tpp");
			entity.HasOne(d => d.UbicacionPaso).WithMany(p => p.Paso)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pas_upa");
			// The separate inverse collections PasoWorkflow and PasoSubWorkflow keep this
			// relationship distinct from the SubWorkflow one.
			entity.HasOne(d => d.Workflow).WithMany(p => p.PasoWorkflow)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pas_wor_Workflow");
		}}
