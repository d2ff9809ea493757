/*
 * Maps the Tipo catalog to table tip_Tipo in the producto schema, with a named primary key and
 * database comments on the table and its columns.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations;
public class TipoConfiguration : IEntityTypeConfiguration<Tipo>
{
    public void Configure(EntityTypeBuilder<Tipo> entity)
    {
        entity.HasKey(e => e.TipoId).HasName("pk_ProductoAtributoTipo");

        entity.ToTable("tip_Tipo", "producto", tb => tb.HasComment("Catálogo para el tipo de atributo de producto"));

        // ValueGeneratedNever means the application must set TipoId before insert, because EF Core
        // will not expect the database to generate it.
        entity.Property(e => e.TipoId)
            .ValueGeneratedNever()
            .HasComment("Identificador unico interno del tipo de atributo de producto");
        entity.Property(e => e.Descripcion)
            .HasComment("Descripción detallada");
        entity.Property(e => e.Nombre)
            .HasComment("Nombre del tipo de atributo de producto");

    }
}
