/*
 * Maps the ReglaTipo rule-type catalog to producto.rti_ReglaTipo, with no foreign keys.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace Infraestructura.Data.Configurations;
public class ReglaTipoConfiguration : IEntityTypeConfiguration<ReglaTipo>
{
public void Configure(EntityTypeBuilder<ReglaTipo> entity)
		{
			entity.HasKey(e => e.ReglaTipoId).HasName("pk_ReglaTipo");
			entity.ToTable("rti_ReglaTipo", "producto", tb => tb.HasComment("Catálogo para el tipo de regla"));
			// ValueGeneratedNever means the database does not generate ReglaTipoId, so each
			// catalog entry must have its id assigned before it is saved.
			entity.Property(e => e.ReglaTipoId).ValueGeneratedNever().HasComment("Identificador unico interno del tipo de regla");
			entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
			entity.Property(e => e.Nombre).HasComment("Nombre del tipo de regla");
		}}
