/*
 * Maps the DefinicionProceso entity onto the dpr_DefinicionProceso table in the producto schema
 * for EF Core. Configure names the key, comments the table and columns, and links each row to a
 * Definicion, a Proceso and a Workflow. Afterwards it passes the builder to OnConfigurePartial for
 * any extra settings.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public partial class DefinicionProcesoConfiguration : IEntityTypeConfiguration<DefinicionProceso>
    {
        public void Configure(EntityTypeBuilder<DefinicionProceso> entity)
        {
            entity.HasKey(e => e.DefinicionProcesoId).HasName("pk_Proceso");

            entity.ToTable("dpr_DefinicionProceso", "producto", tb => tb.HasComment("Relaciona los procesos definidos para cada definición."));

            entity.Property(e => e.DefinicionProcesoId).HasComment("Identificador unico interno de la definición del proceso");
            entity.Property(e => e.DefinicionId).HasComment("Identificador de la definición.");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada de la definición del proceso");
            entity.Property(e => e.Nombre).HasComment("Nombre de la definición del proceso");
            entity.Property(e => e.ProcesoId).HasComment("Identificador del proceso.");
            entity.Property(e => e.WorkflowId).HasComment("Identificador del Workflow.");

            // Each of the three links uses ClientSetNull: deleting a principal clears the key only
            // on tracked DefinicionProceso rows, and the database rejects the delete while other
            // rows still reference it.
            entity.HasOne(d => d.Definicion).WithMany(p => p.DefinicionProceso)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dpr_def");

            entity.HasOne(d => d.Proceso).WithMany(p => p.DefinicionProceso)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dpr_prc");

            entity.HasOne(d => d.Workflow).WithMany(p => p.DefinicionProceso)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dpr_wor");

            // Runs after the built-in mappings so a partial implementation can override them; it
            // does nothing if none exists.
            OnConfigurePartial(entity);
        }

        partial void OnConfigurePartial(EntityTypeBuilder<DefinicionProceso> entity);
    }
}
