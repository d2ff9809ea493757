/*
 * Maps AmparoInteres to the producto.ain_AmparoInteres table as a link row that ties one plan
 * amparo to one class of interest through two many-to-one relations with named foreign keys.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
    {

    /// <summary>
    /// Configuración de Entity Framework para la entidad AmparoInteres.
    /// </summary>
    public class AmparoInteresConfiguration : IEntityTypeConfiguration<AmparoInteres>

        {
        /// <summary>
        /// Configura las propiedades y relaciones de la entidad AmparoInteres.
        /// </summary>
        /// <param name="entity">Constructor de configuración de entidad.</param>
        public void Configure(EntityTypeBuilder<AmparoInteres> entity)
            {
            entity.HasKey(e => e.AmparoInteresId).HasName("pk_AmparoInteres");

            entity.ToTable("ain_AmparoInteres", "producto", tb => tb.HasComment("Amparos asociados a un plan que pueden proteger las diferentes clases de intereses"));

            // Unlike the catalog keys, no ValueGeneratedNever is set, so EF Core's key conventions
            // decide whether the database generates this value.
            entity.Property(e => e.AmparoInteresId).HasComment("Identificador unico interno del interés del amparo");
            entity.Property(e => e.ClaseInteresId).HasComment("Identificador de la clase de interés.");
            entity.Property(e => e.PlanAmparoId).HasComment("Identificador del plan amparo.");

            // Each row points to one ClaseInteres, which collects its rows in AmparoInteres; the
            // foreign key is inferred from ClaseInteresId.
            entity.HasOne(d => d.ClaseInteres).WithMany(p => p.AmparoInteres)
                .HasConstraintName("fk_ain_cin");

            // Same pattern for PlanAmparo, with its own constraint name.
            entity.HasOne(d => d.PlanAmparo).WithMany(p => p.AmparoInteres)
                .HasConstraintName("fk_ain_pam");
            }
        }
    }
