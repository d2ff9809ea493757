/*
 * Maps ValorHomologacion to vho_ValorHomologacion in the referencia schema. Each row pairs an
 * original value with the value that replaces it and belongs to one Homologacion.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class ValorHomologacionConfiguration : IEntityTypeConfiguration<ValorHomologacion>
    {
        public void Configure(EntityTypeBuilder<ValorHomologacion> entity)
        {
            entity.ToTable("vho_ValorHomologacion", "referencia", tb => tb.HasComment("Tabla que almacena los valores de homologación"));

            entity.Property(e => e.ValorHomologacionId).HasComment("Identificador único para una homologación");

            entity.Property(e => e.HomologacionId).HasComment("Campo que relaciona la homologación al cual esta asignado un valor");

            // ValorHomologacion1 holds the replacement value; the suffix keeps the property name
            // different from the class name.
            entity.Property(e => e.ValorHomologacion1).HasComment("Valor por el cual se cambiara el valor original");

            entity.Property(e => e.ValorOriginal).HasComment("Valor original por el cual se cambiara por un valor de homologación");

            // Homologacion.ValorHomologacion lists a homologation's value pairs. Deleting a
            // Homologacion nulls HomologacionId only on loaded pairs, and the FK_vho_hom
            // constraint gets no cascade action.
            entity.HasOne(d => d.Homologacion).WithMany(p => p.ValorHomologacion)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_vho_hom");
        }
    }

}
