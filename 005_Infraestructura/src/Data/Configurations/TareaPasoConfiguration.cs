/*
 * Maps TareaPaso to table tpa_TareaPaso in the producto schema, where each row ties one
 * DefinicionTarea to one Paso. The primary key, the table and the columns get explicit names and
 * database comments.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class TareaPasoConfiguration : IEntityTypeConfiguration<TareaPaso>
{
    public void Configure(EntityTypeBuilder<TareaPaso> entity)
    {
        entity.HasKey(e => e.TareaPasoId).HasName("pk_TareaPaso");

        entity.ToTable("tpa_TareaPaso", "producto", tb => tb.HasComment("Definición general de un paso de la tarea"));

        entity.Property(e => e.TareaPasoId)
            .HasComment("Identificador unico interno de Tarea Paso");
        entity.Property(e => e.DefinicionTareaId)
            .HasComment("Identificador de la definición de la tarea.");
        entity.Property(e => e.PasoId)
            .HasComment("Identificador de la actividad");

        // With ClientSetNull the database constraint does not cascade. Deleting a DefinicionTarea
        // or Paso makes EF Core null the foreign key only on dependents it is tracking. Untracked
        // rows still reference it, so the database rejects the delete.
        entity.HasOne(d => d.DefinicionTarea).WithMany(p => p.TareaPaso)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("fk_tpa_dta");

        entity.HasOne(d => d.Paso).WithMany(p => p.TareaPaso)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("fk_tpa_pas");
    }
}
