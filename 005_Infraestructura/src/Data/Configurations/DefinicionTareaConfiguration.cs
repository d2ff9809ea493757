/*
 * Maps DefinicionTarea to table dta_DefinicionTarea in the producto schema, names its primary key
 * and its single foreign key, and stores comments on the table and its columns. Each task belongs
 * to a process definition, and the process reaches its tasks through its DefinicionTarea
 * collection.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public class DefinicionTareaConfiguration : IEntityTypeConfiguration<DefinicionTarea>
    {
        public void Configure(EntityTypeBuilder<DefinicionTarea> entity)
        {
            entity.HasKey(e => e.DefinicionTareaId).HasName("pk_DefinicionTarea");

            entity.ToTable("dta_DefinicionTarea", "producto", tb => tb.HasComment("Pasos diponibles para este proceso"));

            entity.Property(e => e.DefinicionTareaId).HasComment("Identificador unico interno del paso");
            entity.Property(e => e.DefinicionProcesoId).HasComment("Identificador de la definición del proceso");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada de la definción de tarea.");
            entity.Property(e => e.Nombre).HasComment("Nombre de la definción de tarea.");

            // Under ClientSetNull, a process can be deleted at the database only once no task row
            // references it. EF Core clears the key only on tasks it is tracking.
            entity.HasOne(d => d.DefinicionProceso).WithMany(p => p.DefinicionTarea)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dta_dpr");
        }
    }
}
