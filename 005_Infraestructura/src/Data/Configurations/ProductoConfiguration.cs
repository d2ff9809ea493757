/*
 * Maps Producto, the insurance product definition, to producto.pro_Producto with column comments
 * describing its validity rules and one foreign key to the policy type.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace Infraestructura.Data.Configurations;
public class ProductoConfiguration : IEntityTypeConfiguration<Producto>
{
public void Configure(EntityTypeBuilder<Producto> entity)
		{
			entity.HasKey(e => e.ProductoId).HasName("pk_Producto");
			entity.ToTable("pro_Producto", "producto", tb => tb.HasComment("Definición producto de seguros"));
			entity.Property(e => e.ProductoId).HasComment("Identificador unico interno del producto");
			entity.Property(e => e.Descripcion).HasComment("Descripción detallada del producto");
			// These comments only document rules. The 1 to 31 range for DiaInicioVigencia and the
			// NULL cases are stored in the schema as text and are not checked by this mapping.
			entity.Property(e => e.DiaInicioVigencia).HasComment("Día del inicio de la vigencia. Valor comprendido entre 1 y 31, ó NULL si no aplica");
			entity.Property(e => e.FormatosPoliza).HasComment("Formato de la póliza. Por definir");
			entity.Property(e => e.HoraInicioVigencia).HasComment("Hora de inicio de la vigencia, o NULL si no aplica");
			// For example, a product with fixed validity and Periodicidad 30 would, per these
			// comments, keep PeriodicidadDevengamiento and PeriodicidadPago NULL.
			entity.Property(e => e.ModalidadVigenciaFija).HasComment("1 si la modalidad de vigencia es fija, 0 en caso contrario. Si es fija, hay periodicidad");
			entity.Property(e => e.Nombre).HasComment("Nombre del producto");
			entity.Property(e => e.Periodicidad).HasComment("Periodicidad en días cuando ModalidadVigenciaFija es 1. Son días contables");
			entity.Property(e => e.PeriodicidadDevengamiento).HasComment("Días contables para la periodicidad del devengamiento. NULL si la modalidad de la vigencia es fija");
			entity.Property(e => e.PeriodicidadPago).HasComment("Días contables para la periodicidad del pago. NULL si la modalidad de la vigencia es fija");
			entity.Property(e => e.PolizaTipoId).HasComment("Identificador del tipo de póliza.");
			// ClientSetNull means deleting a policy type does not cascade to its products in the
			// database.
			entity.HasOne(d => d.PolizaTipo).WithMany(p => p.Producto)
				.OnDelete(DeleteBehavior.ClientSetNull).HasConstraintName("fk_pro_pti");
		}}
