/*
 * Maps DefinicionAgrupacion to producto.dag_DefinicionAgrupacion as a tree. Each row may point to
 * a parent row in the same table, and the parent reaches its children through
 * InverseAgrupacionPadre. Key and constraint names and the table and column comments are set here
 * too.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Infraestructura.Models.POCO;

namespace Infraestructura.Data.Configurations;

public class DefinicionAgrupacionConfiguration : IEntityTypeConfiguration<DefinicionAgrupacion>
{
    public void Configure(EntityTypeBuilder<DefinicionAgrupacion> entity)
    {
        entity.HasKey(e => e.DefinicionAgrupacionId).HasName("pk_DefinicionGrupo");

        entity.ToTable("dag_DefinicionAgrupacion", "producto", tb => tb.HasComment("Catálogo para el tipo de unidad"));

        entity.Property(e => e.DefinicionAgrupacionId).HasComment("Identificador unico interno de la definición del grupo");
        entity.Property(e => e.AgrupacionPadreId).HasComment("Identificador de la definición del grupo padre");
        entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
        entity.Property(e => e.Identificador).HasComment("Identificador de la variable");
        entity.Property(e => e.Nombre).HasComment("Nombre de la definición del grupo");

        // No foreign key is given here, so EF Core resolves it by convention from the
        // AgrupacionPadre navigation, which matches AgrupacionPadreId. With no OnDelete call, the
        // default delete behavior applies.
        entity.HasOne(d => d.AgrupacionPadre).WithMany(p => p.InverseAgrupacionPadre).HasConstraintName("fk_dag_dag");
    }
}
