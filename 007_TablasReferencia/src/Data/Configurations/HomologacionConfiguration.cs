/*
 * Maps the Homologacion entity to the table hom_Homologacion in the referencia schema. It attaches
 * descriptions to the table and to its identifier, description and name columns.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class HomologacionConfiguration : IEntityTypeConfiguration<Homologacion>
    {
        public void Configure(EntityTypeBuilder<Homologacion> entity)
        {
            // Other entities refer to this table, for example ValorHomologacion through its
            // HomologacionId foreign key.
            entity.ToTable("hom_Homologacion", "referencia", tb => tb.HasComment("Tabla que almacena las homolgaciones"));

            entity.Property(e => e.HomologacionId).HasComment("Identificador único para una homologación");

            entity.Property(e => e.Descripcion).HasComment("Campo para almacenar una breve descripción de una homologación");

            // Only a description is set for Nombre here.
            entity.Property(e => e.Nombre).HasComment("Nombre de la homologación debe ser único");
        }
    }

}
