/*
 * Maps Workflow to table wor_Workflow in the workflow schema and sets up a self-reference, so a
 * workflow can point to a parent workflow and list its children through InverseWorkflowPadre.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class WorkflowConfiguration : IEntityTypeConfiguration<Workflow>
{
    public void Configure(EntityTypeBuilder<Workflow> entity)
    {
        entity.HasKey(e => e.WorkflowId).HasName("pk_Workflow");

        entity.ToTable("wor_Workflow", "workflow", tb => tb.HasComment("Identifica la definición del workflow de un Workflow de negocio"));

        entity.Property(e => e.WorkflowId)
            .HasComment("Identificador unico interno del workflow");
        entity.Property(e => e.Descripcion)
            .HasComment("Descripción detallada del workflow");
        entity.Property(e => e.Nombre)
            .HasComment("Nombre del workflow");
        entity.Property(e => e.WorkflowPadreId)
            .HasComment("Identificador del workflow padre");

        // No OnDelete is given, so EF Core's default delete behavior for this self-reference
        // applies. That default depends on whether WorkflowPadreId is nullable.
        entity.HasOne(d => d.WorkflowPadre).WithMany(p => p.InverseWorkflowPadre)
            .HasConstraintName("fk_wor_wor");
    }
}
