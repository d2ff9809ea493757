/*
 * Maps UbicacionPaso to table upa_UbicacionPaso in the workflow schema, where each row pairs one
 * Ubicacion with one WorkflowUbicacion. The key, the table and the columns get database comments,
 * and both foreign keys are named explicitly.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class UbicacionPasoConfiguration : IEntityTypeConfiguration<UbicacionPaso>
{
    public void Configure(EntityTypeBuilder<UbicacionPaso> entity)
    {
        entity.HasKey(e => e.UbicacionPasoId).HasName("pk_UbicacionPaso");

        entity.ToTable("upa_UbicacionPaso", "workflow", tb => tb.HasComment("Determina las posibles localidades y en consecuencia determina las jurisdicciones de los usuarios que pueden gestionar las ordenews o instancias del flujo de trabajo"));

        entity.Property(e => e.UbicacionPasoId)
            .HasComment("Identificador unico interno de la ubicación del paso");
        entity.Property(e => e.UbicacionId)
            .HasComment("Identificador del Tipo de Paso");
        entity.Property(e => e.WorkflowUbicacionId)
            .HasComment("Identificador del proceso de ubicación.");

        // ClientSetNull on both relationships: the database does not cascade. Deleting an
        // Ubicacion or WorkflowUbicacion makes EF Core null the key only on tracked UbicacionPaso
        // rows, and any untracked reference blocks the delete in the database.
        entity.HasOne(d => d.Ubicacion).WithMany(p => p.UbicacionPaso)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("fk_upa_ubi");

        entity.HasOne(d => d.WorkflowUbicacion).WithMany(p => p.UbicacionPaso)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("fk_upa_wub");
    }
}
