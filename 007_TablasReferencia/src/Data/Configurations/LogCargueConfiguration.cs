/*
 * Maps LogCargue, the per-file error log, to lca_LogCargue in the referencia schema. It documents
 * its columns and links each log row to its Archivo.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class LogCargueConfiguration : IEntityTypeConfiguration<LogCargue>
    {
        public void Configure(EntityTypeBuilder<LogCargue> entity)
        {
            entity.ToTable("lca_LogCargue", "referencia", tb => tb.HasComment("Información de errores durant el cargue de archivos"));

            entity.Property(e => e.LogCargueId).HasComment("Llave primaria");

            entity.Property(e => e.ArchivoId).HasComment("Id del archivo");

            entity.Property(e => e.Linea).HasComment("Texto de la línea en el archivo donde se encontró un error");

            entity.Property(e => e.Mensaje).HasComment("Mensaje de error");

            // Archivo.LogCargue collects a file's log rows. With ClientSetNull, EF sets ArchivoId
            // to null on loaded log rows when their Archivo is deleted. The database constraint
            // itself gets no cascade action, so rows that were not loaded still block the delete.
            entity.HasOne(d => d.Archivo).WithMany(p => p.LogCargue)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_lca_LogCargue_arc_Archivo");
        }
    }

}
