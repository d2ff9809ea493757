/*
 * Maps the DefinicionParametro entity onto the dpa_DefinicionParametro table in the producto
 * schema for EF Core. Configure sets the named primary key, a database comment on the table and on
 * each column, a database default for TipoId, and nine foreign-key relationships with fixed
 * constraint names. It then hands the same builder to OnConfigurePartial, so another part of the
 * class can add settings or override these.
 */
using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Infraestructura.Data.Configurations
{
    public partial class DefinicionParametroConfiguration : IEntityTypeConfiguration<DefinicionParametro>
    {
        public void Configure(EntityTypeBuilder<DefinicionParametro> entity)
        {
            // Giving the key constraint an explicit name keeps generated migrations matching the
            // existing database; otherwise EF Core would invent its own PK_ name.
            entity.HasKey(e => e.DefinicionParametroId).HasName("pk_DefinicionParametro");

            entity.ToTable("dpa_DefinicionParametro", "producto", tb => tb.HasComment("Parametros/Datos configurables en un elemento de la definición de un producto."));

            // HasComment only ends up in the schema that migrations create, as column
            // descriptions; it changes nothing in queries or change tracking.
            entity.Property(e => e.DefinicionParametroId).HasComment("Identificador unico interno de la definición del parámetro del grupo");
            entity.Property(e => e.AlcanceTipoId).HasComment("Identificador del tipo de alcance");
            entity.Property(e => e.Captura).HasComment("Si el parámetro es de entrada: 1 si es de tipo captura, 0 en caso contrario.");
            entity.Property(e => e.ConsolidacionTipoId).HasComment("Identificador del tipo de consolidación");
            entity.Property(e => e.ControlCapturaId).HasComment("Identificador del control de captura.");
            entity.Property(e => e.DefinicionAgrupacionId).HasComment("Relación que indica la agrupación a la que corresponde el parámetro cuando este es grupal");
            entity.Property(e => e.DefinicionAgrupacionIdDestino).HasComment("Relación que indica la agrupación que se genera durante una operación de agrupamiento. Es nula cuando se hace un agrupamiento global");
            entity.Property(e => e.DefinicionTareaId).HasComment("Identificador de la definición de la tarea.");
            entity.Property(e => e.Descripcion).HasComment("Descripción detallada");
            entity.Property(e => e.Entrada).HasComment("1 si es una entrada, 0 en caso contrario.");
            entity.Property(e => e.Formato).HasComment("Formato de presentación de los datos.");
            entity.Property(e => e.Identificador).HasComment("Identificador de la variable");
            entity.Property(e => e.Nombre).HasComment("Nombre de la definición del parámetro del grupo");
            entity.Property(e => e.OrigenId).HasComment("Identificador del origen del parámetro");
            entity.Property(e => e.ParametroListaId).HasComment("Identificador de la lista parametro.");
            entity.Property(e => e.PlanAmparoId).HasComment("Identificador del plan amparo.");
            entity.Property(e => e.Presentacion).HasComment("1 si se debe mostrar, 0 en caso contrario. Unicamente se utiliza para salida. ");
            entity.Property(e => e.RegexValidacion).HasComment("Formato regex de validación de captura de datos.");
            entity.Property(e => e.Salida).HasComment("1 si es una salida, 0 en caso contrario.");
            // When TipoId holds its CLR default on insert, EF Core leaves the column out of the
            // INSERT, so the database stores 1 instead.
            entity.Property(e => e.TipoId).HasDefaultValue(1).HasComment("Identificador del tipo.");

            // With ClientSetNull, deleting a tracked AlcanceTipo makes EF Core null out the key on
            // loaded DefinicionParametro rows only; the database constraint does no cascade, so
            // the delete fails if unloaded rows still reference it.
            entity.HasOne(d => d.AlcanceTipo).WithMany(p => p.DefinicionParametro)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dpa_atp");

            entity.HasOne(d => d.ConsolidacionTipo).WithMany(p => p.DefinicionParametro)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dpa_cti");

            // No OnDelete here, so EF Core picks the delete behavior by convention from whether
            // ControlCapturaId is nullable.
            entity.HasOne(d => d.ControlCaptura).WithMany(p => p.DefinicionParametro).HasConstraintName("fk_dpa_cca");

            // Both this and the next relationship target DefinicionAgrupacion, so each is paired
            // with its own inverse collection; without that EF Core could not tell the two foreign
            // keys apart.
            entity.HasOne(d => d.DefinicionAgrupacion).WithMany(p => p.DefinicionParametroDefinicionAgrupacion).HasConstraintName("fk_dpa_dag");

            entity.HasOne(d => d.DefinicionAgrupacionIdDestinoNavigation).WithMany(p => p.DefinicionParametroDefinicionAgrupacionIdDestinoNavigation).HasConstraintName("fk_dpa_dag_IdDestino");

            entity.HasOne(d => d.DefinicionTarea).WithMany(p => p.DefinicionParametro)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dpa_dta");

            // The inverse side of Origen is the InverseOrigen collection, and the constraint is
            // named fk_dpa_dpa.
            entity.HasOne(d => d.Origen).WithMany(p => p.InverseOrigen).HasConstraintName("fk_dpa_dpa");

            entity.HasOne(d => d.ParametroLista).WithMany(p => p.DefinicionParametro).HasConstraintName("fk_dpa_pli");

            entity.HasOne(d => d.PlanAmparo).WithMany(p => p.DefinicionParametro).HasConstraintName("fk_dpa_pam");

            entity.HasOne(d => d.Tipo).WithMany(p => p.DefinicionParametro)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dpa_tip");

            // Called last so that anything the partial implementation sets replaces the mappings
            // above.
            OnConfigurePartial(entity);
        }

        /// <summary>
        /// If no other part of the class implements this, the call in Configure is dropped and has
        /// no effect.
        /// </summary>
        partial void OnConfigurePartial(EntityTypeBuilder<DefinicionParametro> entity);
    }
}
