/*
 * Maps ConfiguracionBD, a single database configuration record, to cbd_ConfiguracionBD in the
 * referencia schema. Most of Configure attaches column comments. The last statement ties each
 * configuration to one FuenteDatos, whose ConfiguracionBD collection holds its configurations, and
 * names that foreign key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TablasReferencia.Models.POCO;
namespace TablasReferencia.Data.Configurations;
public class ConfiguracionBDConfiguration : IEntityTypeConfiguration<ConfiguracionBD>
{
    public void Configure(EntityTypeBuilder<ConfiguracionBD> entity)
    {
        entity.ToTable("cbd_ConfiguracionBD", "referencia", tb => tb.HasComment("Tabla donde se almacenaran las configuraciones de base de datos"));

        entity.Property(e => e.ConfiguracionBDId).HasComment("Identificador único para una configuración de base de datos");
        entity.Property(e => e.EliminacionDuplicado).HasComment("Indica si se elimina registros duplicados al cargar");
        entity.Property(e => e.FechaResumen).HasComment("Fecha que se ejecutó el resumen");
        entity.Property(e => e.FuenteDatosId).HasComment("Campo que relaciona, una fuente de datos a la configuración de base de datos");
        entity.Property(e => e.LlaveTabla).HasComment("Nombre de la llave primaria");
        entity.Property(e => e.Nombre).HasComment("Nombre de la configuración de la fuente de base de datos");
        entity.Property(e => e.NombreTabla).HasComment("Este campo es el nombre de la tabla dinámica que se crea a partir de una configuración de base de datos nueva");
        entity.Property(e => e.NombreTablaResumen).HasComment("Nombre de la tabla de resumen");
        entity.Property(e => e.PendienteResumen).HasComment("Indica que falta el proceso de resumen");
        entity.Property(e => e.PermisoAdicion).HasComment("Campo que permite definir si se pueden adicionar registros con una configuración de base de datos");
        entity.Property(e => e.PermisoEliminar).HasComment("Campo que permite definir si se pueden eliminar registros con una configuración de base de datos");
        entity.Property(e => e.PermisoModificar).HasComment("Campo que permite definir si se pueden modificar registros con una configuración de base de datos");

        // ClientSetNull means FK_cbd_fda does not cascade. A FuenteDatos can be deleted only after
        // its configurations are removed, or when FuenteDatosId is nullable and those
        // configurations are loaded, so EF can set the key to null before the delete.
        entity.HasOne(d => d.FuenteDatos).WithMany(p => p.ConfiguracionBD)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_cbd_fda");
    }
}
