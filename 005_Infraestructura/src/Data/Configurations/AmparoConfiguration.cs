using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
    {

    /// <summary>
    /// Configuración de Entity Framework para la entidad Amparo.
    /// </summary>
    public class AmparoConfiguration : IEntityTypeConfiguration<Amparo>

        {
        /// <summary>
        /// Configura las propiedades y relaciones de la entidad Amparo.
        /// </summary>
        /// <param name="entity">Constructor de configuración de entidad.</param>
        public void Configure(EntityTypeBuilder<Amparo> entity)
            {
            // Unlike the catalog tables, the key has no ValueGeneratedNever, so EF's convention
            // applies and a numeric key is treated as store-generated on insert.
            entity.HasKey(e => e.AmparoId).HasName("pk_Amparo");

            entity.ToTable("amp_Amparo", "producto", tb => tb.HasComment("Definición general de un amparo"));

            // Only a column comment is set here; generation behaviour comes from convention.
            entity.Property(e => e.AmparoId).HasComment("Identificador unico interno del amparo");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada del amparo");
            entity.Property(e => e.Nombre).HasComment("Nombre del amparo");
            }
        }
    }
