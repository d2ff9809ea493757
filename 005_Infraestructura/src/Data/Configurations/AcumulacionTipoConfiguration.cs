using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
    {

    /// <summary>
    /// Configuración de Entity Framework para la entidad AcumulacionTipo.
    /// </summary>
    public class AcumulacionTipoConfiguration : IEntityTypeConfiguration<AcumulacionTipo>

        {
        /// <summary>
        /// Configura las propiedades y relaciones de la entidad AcumulacionTipo.
        /// </summary>
        /// <param name="entity">Constructor de configuración de entidad.</param>
        public void Configure(EntityTypeBuilder<AcumulacionTipo> entity)
            {
            // Constraint names are fixed explicitly so migrations match the existing database
            // instead of EF's generated names.
            entity.HasKey(e => e.AcumulacionTipoId).HasName("pk_AcumulacionTipo");

            // Tables carry a three-letter prefix and live in the producto schema; changing either
            // renames the table in the next migration.
            entity.ToTable("aut_AcumulacionTipo", "producto", tb => tb.HasComment("Catálogo para el tipo de acumulación"));

            // Keys are catalog codes assigned by the application, not identity columns, so every
            // insert must supply a unique ID; a default zero would collide on the second insert.
            entity.Property(e => e.AcumulacionTipoId)
                .ValueGeneratedNever()
                .HasComment("Identificador unico interno del tipo de acumulación");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de acumulación");
            }
        }
    }
