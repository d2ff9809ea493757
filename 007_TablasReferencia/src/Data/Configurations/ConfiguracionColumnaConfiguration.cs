/*
 * Maps ConfiguracionColumna, one column definition within a database configuration, to
 * cco_ConfiguracionColumna in the referencia schema. After the column comments, Configure declares
 * six many-to-one relationships, each with an FK_cco_ constraint name. Two of them set
 * ClientSetNull explicitly, and four leave the delete rule to EF's convention.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TablasReferencia.Models.POCO;
namespace TablasReferencia.Data.Configurations;
public class ConfiguracionColumnaConfiguration : IEntityTypeConfiguration<ConfiguracionColumna>
{
    public void Configure(EntityTypeBuilder<ConfiguracionColumna> entity)
    {
        // The table comment string ends with a carriage return and line feed, which are stored as
        // part of the comment.
        entity.ToTable("cco_ConfiguracionColumna", "referencia", tb => tb.HasComment("Tabla en la que almacena la configuración de los campos de las bases de datos definidos\r\n"));

        entity.Property(e => e.ConfiguracionColumnaId).HasComment("Identificador único para una configuración de una columna");
        entity.Property(e => e.AplicaMapa).HasComment("Indica si el campo se utiliza en georeferenciación");
        entity.Property(e => e.CatalogoHistorico).HasComment("Catálogo histórico");
        entity.Property(e => e.CatalogoId).HasComment("Id del catálogo asociado");
        entity.Property(e => e.ConfiguracionBDId).HasComment("Campo que relaciona la configuración de base de datos a una columna");
        entity.Property(e => e.Descripcion).HasComment("Campo para describir un columna de forma breve");
        entity.Property(e => e.DimensionEstandarId).HasComment("Campo que relaciona la dimensión estandar, solo aplica si el tipo de esctrutura es una dimensión");
        entity.Property(e => e.Filtro).HasComment("Indica si se genera filtro en la opción de registros de base de datos");
        entity.Property(e => e.HomologacionId).HasComment("Campo que relaciona un homologación a una columna, este campo es opcional");
        entity.Property(e => e.Nombre).HasComment("Nombre de la columna");
        entity.Property(e => e.NombreCampoBD).HasComment("Nombre del campo en la base de datos");
        entity.Property(e => e.Periodo).HasComment("Campo que permite saber si una columna es el periodo, solo aplica si es una dimensión");
        entity.Property(e => e.PermitirResumen).HasComment("Indica si se incluye este campo en el resumen");
        entity.Property(e => e.Posicion).HasComment("Campo donde se almacena la posición en la cual se encuentra la columna al cargar un archivo");
        entity.Property(e => e.Redondeo).HasComment("Redeonde cifras");
        entity.Property(e => e.TipoColumnaId).HasComment("Campo que relaciona el tipo de columna");
        entity.Property(e => e.TipoEstructura).HasComment("Campo que permite definir que tipo de estructura es la columna; 0 es cuando en dimensión, 1 si es medida");
        entity.Property(e => e.TipoOperacion).HasComment("Campo que relaciona el tipo de operación, solo se aplica cuando el campo es de tipo medida");

        // With no OnDelete, EF picks the rule from whether CatalogoId is nullable: an optional key
        // gives ClientSetNull, a required one gives Cascade, so deleting a catalog would delete
        // its columns.
        entity.HasOne(d => d.Catalogo).WithMany(p => p.ConfiguracionColumna)
            .HasConstraintName("FK_cco_cat");

        // ClientSetNull means deleting a ConfiguracionBD does not cascade to its columns in the
        // database, so they must be deleted first or, if the key is nullable and they are tracked,
        // have it set to null by EF.
        entity.HasOne(d => d.ConfiguracionBD).WithMany(p => p.ConfiguracionColumna)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_cco_cbd");

        // This relationship, like the Homologacion and TipoOperacionNavigation ones below, follows
        // the same nullability-based convention described for Catalogo.
        entity.HasOne(d => d.DimensionEstandar).WithMany(p => p.ConfiguracionColumna)
            .HasConstraintName("FK_cco_des");

        entity.HasOne(d => d.Homologacion).WithMany(p => p.ConfiguracionColumna)
            .HasConstraintName("FK_cco_hom");

        // Like the ConfiguracionBD link, this does not cascade: a TipoColumna still referenced by
        // columns cannot be removed by a database delete alone.
        entity.HasOne(d => d.TipoColumna).WithMany(p => p.ConfiguracionColumna)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_cco_tco");

        entity.HasOne(d => d.TipoOperacionNavigation).WithMany(p => p.ConfiguracionColumna)
            .HasConstraintName("FK_cco_top");
    }
}
