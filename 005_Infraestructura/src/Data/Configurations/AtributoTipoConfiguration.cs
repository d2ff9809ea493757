using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
    {

    /// <summary>
    /// Configuración de Entity Framework para la entidad AtributoTipo.
    /// </summary>
    public class AtributoTipoConfiguration : IEntityTypeConfiguration<AtributoTipo>

        {
        /// <summary>
        /// Configura las propiedades y relaciones de la entidad AtributoTipo.
        /// </summary>
        /// <param name="entity">Constructor de configuración de entidad.</param>
        public void Configure(EntityTypeBuilder<AtributoTipo> entity)
            {
            // The explicit name keeps migrations aligned with the existing pk_AtributoTipo
            // constraint.
            entity.HasKey(e => e.AtributoTipoId).HasName("pk_AtributoTipo");

            entity.ToTable("att_AtributoTipo", "producto", tb => tb.HasComment("Catálogo para el tipo de atributo"));

            // IDs are fixed catalog values chosen by the caller; no identity is generated, so
            // duplicate or default values fail on insert.
            entity.Property(e => e.AtributoTipoId)
                .ValueGeneratedNever()
                .HasComment("Identificador unico interno del tipo de atributo");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de atributo");
            }
        }
    }
