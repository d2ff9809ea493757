/*
 * Maps WorkflowUbicacion to table wub_WorkflowUbicacion in the workflow schema, tying each row to
 * one Workflow. The key, the table and the columns get database comments, and the foreign key is
 * named explicitly.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class WorkflowUbicacionConfiguration : IEntityTypeConfiguration<WorkflowUbicacion>
{
    public void Configure(EntityTypeBuilder<WorkflowUbicacion> entity)
    {
        entity.HasKey(e => e.WorkflowUbicacionId).HasName("pk_WorkflowUbicacion");

        entity.ToTable("wub_WorkflowUbicacion", "workflow", tb => tb.HasComment("Establece la definición del Workflow dentro del marco de las jurisdicciones segun el lugar donde se lleva a cabo"));

        entity.Property(e => e.WorkflowUbicacionId)
            .HasComment("Identificador unico interno de la localización del Workflow");
        entity.Property(e => e.Descripcion)
            .HasComment("Descripción detallada de la localización del workflow");
        entity.Property(e => e.Nombre)
            .HasComment("Nombre de la localización del workflow.");
        entity.Property(e => e.WorkflowId)
            .HasComment("Identificador del Workflow");

        // ClientSetNull: deleting a Workflow does not cascade in the database. EF Core nulls
        // WorkflowId only on tracked WorkflowUbicacion rows, and any untracked reference makes the
        // database reject the delete.
        entity.HasOne(d => d.Workflow).WithMany(p => p.WorkflowUbicacion)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("fk_wub_wor");
    }
}
