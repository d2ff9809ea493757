using Infraestructura.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Kernel.Helpers;
using Microsoft.Extensions.Configuration;
using Kernel.Helpers.Extensions;
using Infraestructura.Data.Configurations;

namespace Infraestructura.Data
{
    /// <summary>
    /// Contexto de base de datos principal para Valvito.
    /// Define todas las tablas y sus configuraciones.
    /// </summary>
    public class ValvitoDbContext : DbContext
    {
        /// <summary>
        /// Set only by the parameterless constructor; the options constructor leaves it null, so
        /// OnConfiguring must not reach it on that path.
        /// </summary>
        private IConfiguration _configuration;

        /// <summary>
        /// Constructor por defecto que carga la configuración de la aplicación.
        /// </summary>
        public ValvitoDbContext() 
        {
            // Configuration is loaded eagerly here because OnConfiguring runs later, on first use
            // of the context, and needs the connection string from it.
            _configuration = KernelHelper.GetConfiguration(null, false, true);
        }

        /// <summary>
        /// Constructor con opciones de configuración externa.
        /// </summary>
        /// <param name="options">Opciones de DbContext.</param>
        public ValvitoDbContext(DbContextOptions<ValvitoDbContext> options) : base(options) { }

        /// <summary>
        /// Tabla de tipos de acumulación.
        /// </summary>
        public virtual DbSet<AcumulacionTipo> AcumulacionTipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos de alcance.
        /// </summary>
        public virtual DbSet<AlcanceTipo> AlcanceTipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de amparos (coberturas).
        /// </summary>
        public virtual DbSet<Amparo> Amparo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de amparos de interés (asociación plan-clase).
        /// </summary>
        public virtual DbSet<AmparoInteres> AmparoInteres { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos de atributo.
        /// </summary>
        public virtual DbSet<AtributoTipo> AtributoTipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de clases de interés asegurado.
        /// </summary>
        public virtual DbSet<ClaseInteres> ClaseInteres { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos de consolidación.
        /// </summary>
        public virtual DbSet<ConsolidacionTipo> ConsolidacionTipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de control de captura.
        /// </summary>
        public virtual DbSet<ControlCaptura> ControlCaptura { get; set; } = null!;
        
        /// <summary>
        /// Tabla de definiciones.
        /// </summary>
        public virtual DbSet<Definicion> Definicion { get; set; } = null!;
        
        /// <summary>
        /// Tabla de agrupaciones de definiciones.
        /// </summary>
        public virtual DbSet<DefinicionAgrupacion> DefinicionAgrupacion { get; set; } = null!;
        
        /// <summary>
        /// Tabla de parámetros de definición.
        /// </summary>
        public virtual DbSet<DefinicionParametro> DefinicionParametro { get; set; } = null!;
        
        /// <summary>
        /// Tabla de procesos asociados a definiciones.
        /// </summary>
        public virtual DbSet<DefinicionProceso> DefinicionProceso { get; set; } = null!;
        
        /// <summary>
        /// Tabla de reglas de definición.
        /// </summary>
        public virtual DbSet<DefinicionRegla> DefinicionRegla { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tareas asociadas a definiciones.
        /// </summary>
        public virtual DbSet<DefinicionTarea> DefinicionTarea { get; set; } = null!;
        
        /// <summary>
        /// Tabla de paquetes de productos.
        /// </summary>
        public virtual DbSet<Paquete> Paquete { get; set; } = null!;
        
        /// <summary>
        /// Tabla de relación paquete-producto.
        /// </summary>
        public virtual DbSet<PaqueteProducto> PaqueteProducto { get; set; } = null!;
        
        /// <summary>
        /// Tabla de listas de parámetros.
        /// </summary>
        public virtual DbSet<ParametroLista> ParametroLista { get; set; } = null!;
        
        /// <summary>
        /// Tabla de valores de parámetros.
        /// </summary>
        public virtual DbSet<ParametroValor> ParametroValor { get; set; } = null!;
        
        /// <summary>
        /// Tabla de pasos de workflows.
        /// </summary>
        public virtual DbSet<Paso> Paso { get; set; } = null!;
        
        /// <summary>
        /// Tabla de planes.
        /// </summary>
        public virtual DbSet<Plan> Plan { get; set; } = null!;
        
        /// <summary>
        /// Tabla de planes con amparos.
        /// </summary>
        public virtual DbSet<PlanAmparo> PlanAmparo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos de póliza.
        /// </summary>
        public virtual DbSet<PolizaTipo> PolizaTipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de procesos.
        /// </summary>
        public virtual DbSet<Proceso> Proceso { get; set; } = null!;
        
        /// <summary>
        /// Tabla de productos.
        /// </summary>
        public virtual DbSet<Producto> Producto { get; set; } = null!;
        
        /// <summary>
        /// Tabla de atributos de productos.
        /// </summary>
        public virtual DbSet<ProductoAtributo> ProductoAtributo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos de regla.
        /// </summary>
        public virtual DbSet<ReglaTipo> ReglaTipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de roles del sistema.
        /// </summary>
        public virtual DbSet<Rol> Rol { get; set; } = null!;
        
        /// <summary>
        /// Tabla de relación tarea-paso.
        /// </summary>
        public virtual DbSet<TareaPaso> TareaPaso { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos generales.
        /// </summary>
        public virtual DbSet<Tipo> Tipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos de paso.
        /// </summary>
        public virtual DbSet<TipoPaso> TipoPaso { get; set; } = null!;
        
        /// <summary>
        /// Tabla de transiciones entre pasos.
        /// </summary>
        public virtual DbSet<Transicion> Transicion { get; set; } = null!;
        
        /// <summary>
        /// Tabla de ubicaciones en workflow.
        /// </summary>
        public virtual DbSet<Ubicacion> Ubicacion { get; set; } = null!;
        
        /// <summary>
        /// Tabla de relación ubicación-paso.
        /// </summary>
        public virtual DbSet<UbicacionPaso> UbicacionPaso { get; set; } = null!;
        
        /// <summary>
        /// Tabla de tipos de unidad.
        /// </summary>
        public virtual DbSet<UnidadTipo> UnidadTipo { get; set; } = null!;
        
        /// <summary>
        /// Tabla de workflows.
        /// </summary>
        public virtual DbSet<Workflow> Workflow { get; set; } = null!;
        
        /// <summary>
        /// Tabla de workflow-ubicación.
        /// </summary>
        public virtual DbSet<WorkflowUbicacion> WorkflowUbicacion { get; set; } = null!;

        /// <summary>
        /// Configura el contexto con la cadena de conexión si no está configurada.
        /// </summary>
        /// <param name="optionsBuilder">Constructor de opciones.</param>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // A context built with external options is already configured, so this guard keeps the
            // injected provider and skips the null configuration field; removing it would throw a
            // NullReferenceException for injected contexts.
            if (!optionsBuilder.IsConfigured)
            {
                // Used only when the parameterless constructor was called, as with design-time
                // tools or direct instantiation; a missing connection string fails here at first
                // query, not at construction.
                optionsBuilder.UseSqlServer(_configuration.GetDefaultConnectionString());
            }
        }

        /// <summary>
        /// Configura el modelo de entidades aplicando las configuraciones individuales.
        /// </summary>
        /// <param name="modelBuilder">Constructor de modelo.</param>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Each configuration sets keys, table names, schema and column comments for one
            // entity; an entity exposed as a DbSet but left out here falls back to EF conventions,
            // so its table name and key would differ from the database.
            modelBuilder.ApplyConfiguration(new AcumulacionTipoConfiguration());
            modelBuilder.ApplyConfiguration(new AlcanceTipoConfiguration());
            modelBuilder.ApplyConfiguration(new AmparoConfiguration());
            modelBuilder.ApplyConfiguration(new AmparoInteresConfiguration());
            modelBuilder.ApplyConfiguration(new AtributoTipoConfiguration());
            modelBuilder.ApplyConfiguration(new ClaseInteresConfiguration());
            modelBuilder.ApplyConfiguration(new ConsolidacionTipoConfiguration());
            modelBuilder.ApplyConfiguration(new ControlCapturaConfiguration());
            modelBuilder.ApplyConfiguration(new DefinicionConfiguration());
            modelBuilder.ApplyConfiguration(new DefinicionAgrupacionConfiguration());
            modelBuilder.ApplyConfiguration(new DefinicionParametroConfiguration());
            modelBuilder.ApplyConfiguration(new DefinicionProcesoConfiguration());
            modelBuilder.ApplyConfiguration(new DefinicionReglaConfiguration());
            modelBuilder.ApplyConfiguration(new DefinicionTareaConfiguration());
            modelBuilder.ApplyConfiguration(new PaqueteConfiguration());
            modelBuilder.ApplyConfiguration(new PaqueteProductoConfiguration());
            modelBuilder.ApplyConfiguration(new ParametroListaConfiguration());
            modelBuilder.ApplyConfiguration(new ParametroValorConfiguration());
            modelBuilder.ApplyConfiguration(new PasoConfiguration());
            modelBuilder.ApplyConfiguration(new PlanConfiguration());
            modelBuilder.ApplyConfiguration(new PlanAmparoConfiguration());
            modelBuilder.ApplyConfiguration(new PolizaTipoConfiguration());
            modelBuilder.ApplyConfiguration(new ProcesoConfiguration());
            modelBuilder.ApplyConfiguration(new ProductoConfiguration());
            modelBuilder.ApplyConfiguration(new ProductoAtributoConfiguration());
            modelBuilder.ApplyConfiguration(new ReglaTipoConfiguration());
            modelBuilder.ApplyConfiguration(new RolConfiguration());
            modelBuilder.ApplyConfiguration(new TareaPasoConfiguration());
            modelBuilder.ApplyConfiguration(new TipoConfiguration());
            modelBuilder.ApplyConfiguration(new TipoPasoConfiguration());
            modelBuilder.ApplyConfiguration(new TransicionConfiguration());
            modelBuilder.ApplyConfiguration(new UbicacionConfiguration());
            modelBuilder.ApplyConfiguration(new UbicacionPasoConfiguration());
            modelBuilder.ApplyConfiguration(new UnidadTipoConfiguration());
            modelBuilder.ApplyConfiguration(new WorkflowConfiguration());
            modelBuilder.ApplyConfiguration(new WorkflowUbicacionConfiguration());
        }
    }
}
