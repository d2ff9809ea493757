/*
 * Configures the Parametro key and the description of Descripcion, without calling ToTable, so the
 * table name follows EF conventions.
 */
using TablasReferencia.Models.POCO;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations;

public class ParametroConfiguration : IEntityTypeConfiguration<Parametro>
{
    public void Configure(EntityTypeBuilder<Parametro> entity)
    {
        // Names the primary key PK_par_Parametros. A fill factor of 100 fills key index pages
        // completely, leaving no free space in them.
        entity.HasKey(e => e.ParametroId).HasName("PK_par_Parametros").HasFillFactor(100);

        entity.Property(e => e.Descripcion).HasComment("Campo que describe el parametro y su comportamiento");
    }
}
