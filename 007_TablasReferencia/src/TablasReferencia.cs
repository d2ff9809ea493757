using Infraestructura.Extensions;
using Infraestructura.Data;
using Kernel.API;
using Kernel.Plugins.Events;
using Kernel.Plugins;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;

namespace TablasReferencia
{
    /// <summary>
    /// Módulo de tablas de referencia.
    /// </summary>
    public class TablasReferencia : PluginModuleBase<TablasReferencia>
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="TablasReferencia"/>.
        /// </summary>
        /// <param name="kernelAPI">Servicios del kernel.</param>
        /// <param name="pluginPath">Ruta del módulo.</param>
        public TablasReferencia(Kernel.API.Services kernelAPI, string pluginPath)
            : base(kernelAPI, pluginPath, "Consultar") { }

        /// <summary>
        /// Configura los eventos del módulo.
        /// </summary>
        protected override void SetupEvents()
        {
            // Sets an empty filter set, so the module registers no filters.
            Filters = new HashSet<IFilter>();
        }

        /// <summary>
        /// Instala el módulo.
        /// </summary>
        protected override bool InstallPlugin()
        {
            // Installation has no steps and always reports success.
            return true;
        }

        /// <summary>
        /// Desinstala el módulo.
        /// </summary>
        protected override void UninstallPlugin()
        {
        }

        /// <summary>
        /// Configura los servicios del módulo.
        /// </summary>
        protected override void ConfigurePluginServices(IServiceCollection services)
        {
            // Base registration runs first; the shared context is added after it.
            base.ConfigurePluginServices(services); // Llamar a la implementación en la clase base

            // Registers the shared database context with the global configuration; the
            // null-forgiving operator assumes it is already set.
            services.ConfigureDbContext<ValvitoDbContext>(this.GlobalConfiguration!);
        }
    }
}
