/*
 * Maps the TipoPaso catalog to table tpp_TipoPaso in the workflow schema, with a named primary key
 * and database comments on the table and its columns.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class TipoPasoConfiguration : IEntityTypeConfiguration<TipoPaso>
{
    public void Configure(EntityTypeBuilder<TipoPaso> entity)
    {
        entity.HasKey(e => e.TipoPasoId).HasName("pk_TipoPaso");

        entity.ToTable("tpp_TipoPaso", "workflow", tb => tb.HasComment("Definición general de un tipo de paso."));

        // Because of ValueGeneratedNever, each new TipoPaso needs its TipoPasoId set by the
        // caller; EF Core sends that value in the insert.
        entity.Property(e => e.TipoPasoId)
            .ValueGeneratedNever()
            .HasComment("Identificador unico interno del tipo de paso.");
        entity.Property(e => e.Descripcion)
            .HasComment("Descripción detallada del tipo de paso.");
        entity.Property(e => e.Nombre)
            .HasComment("Nombre del tipo de paso.");

    }
}
