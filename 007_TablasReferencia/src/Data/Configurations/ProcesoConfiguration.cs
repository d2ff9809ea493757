/*
 * Maps Proceso, the load-process control record, to pro_Proceso. It documents the dates,
 * percentage, users and status columns. It also ties each process to one ProcesoEstado and one
 * ProcesoTipo catalog row. Both catalogs collect their processes through a Proceso navigation.
 */
using TablasReferencia.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class ProcesoConfiguration : IEntityTypeConfiguration<Proceso>
    {
        public void Configure(EntityTypeBuilder<Proceso> entity)
        {
            // No schema is passed, unlike the referencia tables, so pro_Proceso lands in the
            // context's default schema.
            entity.ToTable("pro_Proceso", tb => tb.HasComment("Tabla de control del proceso de cargue"));

            entity.Property(e => e.ProcesoId).HasComment("Llave primaria");

            entity.Property(e => e.Descripcion).HasComment("Descripción al terminar");

            entity.Property(e => e.FechaFin).HasComment("Fecha fin del proceso");

            entity.Property(e => e.FechaInicio).HasComment("Fecha de inicio del proceso");

            entity.Property(e => e.Porcentaje).HasComment("Porcentaje del proceso");

            entity.Property(e => e.ProcesoEstadoId).HasComment("Id del estado");

            entity.Property(e => e.ProcesoTipoId).HasComment("Id del tipo de cargue");

            entity.Property(e => e.Relacion1).HasComment("Relación");

            entity.Property(e => e.UsuarioEjecucion).HasComment("usuario ejecución");

            entity.Property(e => e.UsuarioTerminacion).HasComment("Usuario terminación");

            // Deleting a state nulls ProcesoEstadoId only on loaded processes. The FK_pro_pet
            // constraint itself has no cascade action.
            entity.HasOne(d => d.ProcesoEstado).WithMany(p => p.Proceso)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_pro_pet");

            // The same rule applies to types: rows not loaded keep their ProcesoTipoId and block
            // deleting the type.
            entity.HasOne(d => d.ProcesoTipo).WithMany(p => p.Proceso)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_pro_pti");
        }
    }

}
