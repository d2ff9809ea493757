/*
 * Maps Definicion to producto.def_Definicion, a set of conditions scoped by optional links to a
 * Paquete, a Plan and a Producto. The three relationships are declared independently, so this
 * mapping places no rule on which of them are filled together.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Infraestructura.Models.POCO;

namespace Infraestructura.Data.Configurations;

public class DefinicionConfiguration : IEntityTypeConfiguration<Definicion>
{
    public void Configure(EntityTypeBuilder<Definicion> entity)
    {
        entity.HasKey(e => e.DefinicionId).HasName("pk_Definicion");

        // The escaped \r\n sequences store line breaks in the table comment, one before each
        // listed scope.
        entity.ToTable("def_Definicion", "producto", tb => tb.HasComment("Define un conjunto de condiciones con cualquiera de estos alcances:     \r\n    1. Paquete\r\n    2. Producto\r\n    3. Amparo\r\n    4. Plan, Producto\r\n    5. Amparo + Producto\r\n    6. PlanAmparo, Plan, Producto"));

        entity.Property(e => e.DefinicionId).HasComment("Identificador unico interno del amparo");
        entity.Property(e => e.PaqueteId).HasComment("Identificador del paquete");
        entity.Property(e => e.PlanId).HasComment("Identificador del plan");
        entity.Property(e => e.ProductoId).HasComment("Identificador del producto");

        entity.HasOne(d => d.Paquete).WithMany(p => p.Definicion).HasConstraintName("fk_def_paq");

        entity.HasOne(d => d.Plan).WithMany(p => p.Definicion).HasConstraintName("fk_def_pla");

        entity.HasOne(d => d.Producto).WithMany(p => p.Definicion).HasConstraintName("fk_def_prd");
    }
}
