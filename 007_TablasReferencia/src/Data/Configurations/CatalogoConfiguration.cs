/*
 * Maps the Catalogo entity to the cat_Catalogo table in the referencia schema, names its primary
 * key constraint and attaches descriptions that schema generation writes as table and column
 * comments. Configure shapes only EF Core's model, so changes here reach an existing database only
 * through a migration or a fresh schema creation.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TablasReferencia.Models.POCO;
namespace TablasReferencia.Data.Configurations;
public class CatalogoConfiguration : IEntityTypeConfiguration<Catalogo>
{
    public void Configure(EntityTypeBuilder<Catalogo> entity)
    {
        entity.HasKey(e => e.CatalogoId).HasName("PK_cat_id");

        entity.ToTable("cat_Catalogo", "referencia", tb => tb.HasComment("Los catálogos del sistema"));

        // ValueGeneratedNever stops the database from assigning CatalogoId, so every insert must
        // carry an id chosen by the caller, and reusing an id violates PK_cat_id.
        entity.Property(e => e.CatalogoId)
            .ValueGeneratedNever()
            .HasComment("El identificador del catálogo.");
        entity.Property(e => e.CampoDescripcion).HasComment("Campo de descripción del catálogo");
        entity.Property(e => e.CampoLlave).HasComment("Nombre del campo de la llave primaria");
        entity.Property(e => e.CampoLlavePadre).HasComment("Nombre del campo para cruzar con la tabla maestro");
        entity.Property(e => e.Configuracion).HasComment("Indica si se puede administrar por el módulo de administración");
        entity.Property(e => e.IdPadre).HasComment("SI tiene una relación maestro-detalle con otro catálogo, el id de la tabla maestro");
        entity.Property(e => e.ModuloId).HasComment("Id del módulo que usa el catálogo");
        entity.Property(e => e.Nombre).HasComment("El nombre del catálogo.");
        entity.Property(e => e.Tabla).HasComment("El nombre de la tabla del catálogo.");
    }
}
