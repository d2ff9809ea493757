/*
 * Maps ParametroValor, one entry in a parameter's list of allowed values, to table
 * pva_ParametroValor in the producto schema. Each entry belongs to a ParametroLista through
 * ParametroListaId, and the list reaches its entries through its ParametroValor collection.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public class ParametroValorConfiguration : IEntityTypeConfiguration<ParametroValor>
    {
        public void Configure(EntityTypeBuilder<ParametroValor> entity)
        {
            entity.HasKey(e => e.ParametroValorId).HasName("pk_ParametroValor");

            entity.ToTable("pva_ParametroValor", "producto", tb => tb.HasComment("Lista de valores por parametro con captura en lista de valores"));

            entity.Property(e => e.ParametroValorId).HasComment("Identificador unico interno del tipo de parámetro de valor");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de parámetro de valor");
            entity.Property(e => e.ParametroListaId).HasComment("Identificador del parámetro lista.");
            entity.Property(e => e.Valor).HasComment("Valor del parámetro.");

            // ClientSetNull gives the database constraint no cascade, so a list cannot be deleted
            // while entries still reference it. EF Core clears the foreign key only on entries it
            // is tracking.
            entity.HasOne(d => d.ParametroLista).WithMany(p => p.ParametroValor)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_pva_pli");
        }
    }
}
