/*
 * Maps the DefinicionRegla entity to table dre_DefinicionRegla in the producto schema for Entity
 * Framework Core. It also names the primary key and the eight foreign key constraints, and stores
 * comments on the table and on each column. EF Core calls Configure while it builds the model, so
 * these settings shape the SQL it generates and any schema created from the model. Each rule row
 * points to an accumulation type, scope type, attribute type, group definition, task definition,
 * plan amparo, rule type and unit type, and each of these has a DefinicionRegla collection leading
 * back to its rules.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public class DefinicionReglaConfiguration : IEntityTypeConfiguration<DefinicionRegla>
    {
        public void Configure(EntityTypeBuilder<DefinicionRegla> entity)
        {
            // The explicit name makes the primary key constraint pk_DefinicionRegla instead of a
            // name that EF Core would generate.
            entity.HasKey(e => e.DefinicionReglaId).HasName("pk_DefinicionRegla");

            // HasComment only stores descriptive metadata on the table and its columns in the
            // database; it has no effect on queries or on validation.
            entity.ToTable("dre_DefinicionRegla", "producto", tb => tb.HasComment("Contiene las reglas de los diferentes atributos de un producto, asociados a cada una de las definiciones relacionadas con productos de seguros."));

            entity.Property(e => e.DefinicionReglaId).HasComment("Identificador unico interno de la definición de la regla");
            entity.Property(e => e.AcumulacionTipoId).HasComment("Identificador del tipo de acumulación.");
            entity.Property(e => e.AlcanceTipoId).HasComment("Identificador del tipo de alcance");
            entity.Property(e => e.AtributoTipoId).HasComment("Identificador del tipo de atributo.");
            entity.Property(e => e.DefinicionAgrupacionId).HasComment("Identificador de la definición del grupo");
            entity.Property(e => e.DefinicionTareaId).HasComment("Identificador de la definción de tarea.");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
            entity.Property(e => e.Nombre).HasComment("Nombre de la definición de la regla");
            entity.Property(e => e.Orden).HasComment("Orden de ejecución de la regla.");
            entity.Property(e => e.PlanAmparoId).HasComment("Identificador del plan amparo.");
            entity.Property(e => e.Regla).HasComment("Regla de validación.");
            entity.Property(e => e.ReglaTipoId).HasComment("Identificador del tipo de regla.");
            entity.Property(e => e.UnidadTipoId).HasComment("Identificador del tipo de unidad.");

            // This relationship has no OnDelete call, and neither do fk_dre_dag and fk_dre_pam.
            // They take EF Core's default delete behavior, which depends on whether the foreign
            // key property is nullable in the entity class.
            entity.HasOne(d => d.AcumulacionTipo).WithMany(p => p.DefinicionRegla)
                .HasConstraintName("fk_dre_aut");

            // With ClientSetNull, EF Core clears the foreign key only on dependents it is tracking
            // when the principal is deleted. The database constraint itself takes no action, so
            // deleting a scope type that untracked rules still reference fails at the database.
            entity.HasOne(d => d.AlcanceTipo).WithMany(p => p.DefinicionRegla)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dre_atp");

            entity.HasOne(d => d.AtributoTipo).WithMany(p => p.DefinicionRegla)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dre_att");

            entity.HasOne(d => d.DefinicionAgrupacion).WithMany(p => p.DefinicionRegla)
                .HasConstraintName("fk_dre_dag");

            entity.HasOne(d => d.DefinicionTarea).WithMany(p => p.DefinicionRegla)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dre_dta");

            entity.HasOne(d => d.PlanAmparo).WithMany(p => p.DefinicionRegla)
                .HasConstraintName("fk_dre_pam");

            entity.HasOne(d => d.ReglaTipo).WithMany(p => p.DefinicionRegla)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dre_rti");

            entity.HasOne(d => d.UnidadTipo).WithMany(p => p.DefinicionRegla)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dre_uti");
        }
    }
}
