/*
 * Maps Transicion to table tra_Transicion in the workflow schema, where each row links a starting
 * Paso to an ending Paso and so forms one edge between steps. The table, primary key and columns
 * get database comments. Both foreign keys get explicit names and neither cascades on delete.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class TransicionConfiguration : IEntityTypeConfiguration<Transicion>
{
    public void Configure(EntityTypeBuilder<Transicion> entity)
    {
        entity.HasKey(e => e.TransicionId).HasName("pk_Transicion");

        entity.ToTable("tra_Transicion", "workflow", tb => tb.HasComment("Establece la secuencia de las actividades dentro de un diagrama de proceso. En el caso de las condicionales depende de la salida de la regla de condición de la tarea inicial."));

        entity.Property(e => e.TransicionId)
            .HasComment("Identificador unico interno de la transición");
        entity.Property(e => e.CondicionResultado)
            .HasComment("true o false");
        entity.Property(e => e.Descripcion)
            .HasComment("Descripción detallada de la transición");
        entity.Property(e => e.Nombre)
            .HasComment("Nombre de la transición");
        entity.Property(e => e.PasoFinalId)
            .HasComment("Identificador del tipo de actividad final");
        entity.Property(e => e.PasoInicialId)
            .HasComment("Identificador del tipo de actividad inicial");
        entity.Property(e => e.Salida)
            .HasComment("1 si es de tipo salida");

        // Paso is the target of two relationships here, so each names its own inverse collection.
        // Without this WithMany pairing, EF Core cannot tell which navigation goes with
        // PasoFinalId and which with PasoInicialId. Deleting a Paso only nulls the key on tracked
        // transitions.
        entity.HasOne(d => d.PasoFinal).WithMany(p => p.TransicionPasoFinal)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("fk_tra_pasFin");

        entity.HasOne(d => d.PasoInicial).WithMany(p => p.TransicionPasoInicial)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("fk_tra_pasIni");

    }
}
