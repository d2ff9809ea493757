/*
 * Maps the Proceso catalog to producto.prc_Proceso, with no relationships of its own.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace Infraestructura.Data.Configurations;
public class ProcesoConfiguration : IEntityTypeConfiguration<Proceso>
{
public void Configure(EntityTypeBuilder<Proceso> entity)
		{
			entity.HasKey(e => e.ProcesoId).HasName("pk_ProcesoTipo");
			entity.ToTable("prc_Proceso", "producto", tb => tb.HasComment("Catálogo para los procesos"));
			// ValueGeneratedNever means the database does not generate ProcesoId, so the caller
			// must set it on every new row before insert.
			entity.Property(e => e.ProcesoId).ValueGeneratedNever().HasComment("Identificador unico interno del proceso");
			entity.Property(e => e.Descripcion).HasComment("Descripción detallada del proceso");
			entity.Property(e => e.Nombre).HasComment("Nombre del proceso");
		}}
