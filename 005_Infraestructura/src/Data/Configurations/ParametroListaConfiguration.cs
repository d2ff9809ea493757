/*
 * Maps ParametroLista, the header of a catalog of values for a parameter, to table
 * pli_ParametroLista in the producto schema. Its entries are linked from ParametroValor's
 * configuration.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public class ParametroListaConfiguration : IEntityTypeConfiguration<ParametroLista>
    {
        public void Configure(EntityTypeBuilder<ParametroLista> entity)
        {
            entity.HasKey(e => e.ParametroListaId).HasName("pk_ParametroLista");

            entity.ToTable("pli_ParametroLista", "producto", tb => tb.HasComment("Encabezado de catalogo de lista de valores para un parametro."));

            // ValueGeneratedNever means the caller must assign the id before inserting. An entity
            // left at its default value is inserted with that value, and a second such insert
            // collides on the primary key.
            entity.Property(e => e.ParametroListaId)
                .ValueGeneratedNever()
                .HasComment("Identificador unico interno del tipo de parámetro lista");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de parámetro lista");
        }
    }
}
