using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
    {

    /// <summary>
    /// Configuración de Entity Framework para la entidad AlcanceTipo.
    /// </summary>
    public class AlcanceTipoConfiguration : IEntityTypeConfiguration<AlcanceTipo>

        {
        /// <summary>
        /// Configura las propiedades y relaciones de la entidad AlcanceTipo.
        /// </summary>
        /// <param name="entity">Constructor de configuración de entidad.</param>
        public void Configure(EntityTypeBuilder<AlcanceTipo> entity)
            {
            // Named explicitly so the key matches the existing constraint instead of EF's
            // convention name.
            entity.HasKey(e => e.AlcanceTipoId).HasName("pk_AlcanceTipo");

            entity.ToTable("atp_AlcanceTipo", "producto", tb => tb.HasComment("Catálogo para el tipo de alcance"));

            // Application-assigned key with no identity generation; inserts must set a distinct
            // value or the second default zero violates the primary key.
            entity.Property(e => e.AlcanceTipoId)
                .ValueGeneratedNever()
                .HasComment("Identificador unico interno del tipo de alcance");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
            entity.Property(e => e.Nombre).HasComment("Nombre del tipo de alcance");
            }
        }
    }
