/*
 * Base class for plugin modules. The constructor gathers host services, an optional local
 * appsettings.json, a logger and a database name, derives the manifest paths, and then runs
 * SetupClass, which calls the subclass's SetupEvents and loads or generates the manifest.
 * ConfigureServices adds the plugin's scoped registrations to the host collection and builds a
 * separate provider for the plugin. Install calls InstallPlugin and, if that succeeds, Activate,
 * which registers actions, filters, menus and web services with the host API. Uninstall
 * deactivates, calls UninstallPlugin, raises NotifyUninstalled and disposes. The manifest JSON on
 * disk is shared state, written by GenerateManifiest, Add and Remove.
 */
#nullable enable
using Kernel.Core;
using Kernel.Helpers;
using Kernel.Helpers.Extensions;
using Kernel.Plugins.Events;
using Kernel.WebApp;
using Kernel.WebAPI;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;


namespace Kernel.Plugins
{
    /// <summary>
    /// T is the concrete plugin type. It sets the logger category and PluginName, and it is the
    /// type scanned for scoped service descriptors.
    /// </summary>
    public abstract class PluginModuleBase<T> : IPluginModule, ISetup, IDisposable where T : class, IPluginModule
    {
        /// <summary>
        /// Stays null until the first ConfigureServices call and then acts as its run-once guard.
        /// AddScopedService writes into it, so that helper works only after ConfigureServices has
        /// created it.
        /// </summary>
        private IServiceCollection _pluginServices;
        private string _manifestFile;
        /// <summary>
        /// Holds a second manifest location only when the plugin path contains a bin folder.
        /// Otherwise it is null and no copy is made.
        /// </summary>
        private string _manifestFileAux;
        /// <summary>
        /// Computed once in the constructor. ConfigureServices and RemoveServices both use this
        /// same list, so whatever is added to a host collection can be removed from it again.
        /// </summary>
        private readonly List<ServiceDescriptor> _serviceDescriptors;
        private bool _disposed = false;

        /// <summary>
        /// Runs from the base constructor through SetupClass, so it executes before the derived
        /// constructor body. Only the subclass's field initializers have run at that point.
        /// </summary>
        protected abstract void SetupEvents();
        /// <summary>
        /// The result becomes IsInstalled. Returning false leaves the plugin uninstalled and skips
        /// Activate.
        /// </summary>
        protected abstract bool InstallPlugin();
        protected abstract void UninstallPlugin();

        public event PluginUninstalledEventHandler? NotifyUninstalled;
        public event PluginChangedEventHandler? NotifyChanged;

        public string PluginName { get; }
        public Type Type { get; }
        public string PluginPath { get; }
        public IServiceProvider PluginServices { get; protected set; }
        /// <summary>
        /// Permite el acceso a los metodos de Kernel.
        /// </summary>
        public API.Services APIServices { get; }
        public bool IsInstalled { get; protected set; }
        public bool IsActivated { get; protected set; }
        public bool IsExtension => this is IPluginExtension;
        public Manifest Manifest { get; protected set; }
        protected IServiceProvider ApplicationServices { get; set; }
        protected ILogger<T> Logger { get; }
        protected IConfiguration GlobalConfiguration { get; }
        protected IConfiguration LocalConfiguration { get; }
        protected string DatabaseName { get; }
        public string Module { get; set; }
        /// <summary>
        /// An extension reports the module it extends, not its own type name.
        /// </summary>
        public string ModuleName => this is not IPluginExtension extension ? PluginName : extension.PluginModuleName;

        /// <summary>
        /// Acciones agregadas por el plugin
        /// </summary>
        public HashSet<Events.Action> Actions { get; set; } = [];
        /// <summary>
        /// Filtros agregados por el plugin
        /// </summary>
        public HashSet<IFilter> Filters { get; set; } = [];
        /// <summary>
        /// Opciones de Menu que agrega el plugin
        /// </summary>
        protected HashSet<MenuInfo> MenuInfos { get; set; } = [];
        /// <summary>
        /// Servicios Web que agrega el plugin
        /// </summary>
        protected HashSet<WebService> PluginWebServices { get; set; } = [];

        /// <summary>
        /// If module is null or whitespace, it falls back to the namespace of the runtime type,
        /// which is the concrete subclass and not necessarily T.
        /// </summary>
        public PluginModuleBase(API.Services kernelAPIServices, string pluginPath, string module = null)
        {
            module = string.IsNullOrWhiteSpace(module) ? GetType().Namespace : module;

            Type = typeof(T);
            PluginName = Type.FullName;
            // With no explicit path, the location of T's assembly is used. The local config file
            // and the manifest paths are resolved relative to this path.
            PluginPath = pluginPath ?? Type.Assembly.Location;
            APIServices = kernelAPIServices;
            Module = module;

            GlobalConfiguration = APIServices?.Configuration;

            ApplicationServices = APIServices?.ApplicationServices;
            // GetRequiredService throws when no logger is registered. Logger can be null here only
            // when there is no host provider.
            Logger = ApplicationServices?.GetRequiredService<ILogger<T>>();

            // The local settings file is loaded only if it already exists next to the plugin, and
            // it reloads when the file changes.
            var configFile = Path.Combine(Path.GetDirectoryName(PluginPath), "appsettings.json");
            if (File.Exists(configFile))
                LocalConfiguration = new ConfigurationBuilder().AddJsonFile(configFile, false, true).Build();

            // Standalone fallback: with no host and an explicit pluginPath argument, the plugin
            // builds its own console logger. With neither, Logger stays null.
            if (Logger == null && APIServices == null && !string.IsNullOrEmpty(pluginPath))
            {
                var services = PrivateConfigureServices(new ServiceCollection());
                Logger = services.GetRequiredService<ILogger<T>>();
            }

            if (APIServices != null)
            {
                var connectionString = GlobalConfiguration.GetDefaultConnectionString();
                if (!string.IsNullOrEmpty(connectionString))
                {
                    // Example: "Server=s;Database=Shop_01;User Id=u" yields "Shop_01". The pattern
                    // needs a semicolon on both sides, so a Database key at the very start or end
                    // of the string is not matched.
                    var regexPattern = @";Database=([a-zA-Z0-9-_]+);";
                    DatabaseName = Regex.Match(connectionString, regexPattern)?.Groups?[1]?.Value;
                }
            }

            // Order matters here. The manifest path must be set before SetupClass, because
            // SetupClass may call GetManifest, which reads or writes _manifestFile.
            _serviceDescriptors = ServicesExtensions.GetScopedServiceDescriptors<T>(typeof(IPluginModule), typeof(ISetup)).ToList();
            SetupManifestFilePath(PluginPath);
            SetupClass();

            Logger?.LogDebug("El plugin {PluginName} fue creado exitosamente.", PluginName);
        }

        /// <summary>
        /// The base version only stores the manifest and ignores savingValues. GenerateManifiest
        /// passes true and SetupClass passes false, so overrides can tell a fresh write from a
        /// load.
        /// </summary>
        internal virtual void SetManifest(Manifest manifest, bool savingValues)
        {
            Manifest = manifest;
        }

        /// <summary>
        /// Work happens only on the first call; later calls do nothing, even with a different
        /// collection. A read-only host collection is tolerated because the plugin still gets its
        /// own provider below.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
            if (_pluginServices == null)
            {
                if (services != null)
                    try
                    {
                        services.ConfigureServices(_serviceDescriptors);
                    }
                    catch (InvalidOperationException ex) when (ex.Message.Contains("read-only"))
                    {
                        Logger?.LogWarning("No se pueden configurar servicios globales porque la colección es de solo lectura. Los servicios del plugin se configurarán en su propio ServiceProvider.");
                    }

                _pluginServices = new ServiceCollection();
                // The plugin provider hands out the host configuration and the plugin logger as
                // captured instances, not new objects.
                _pluginServices.AddScoped((x) => GlobalConfiguration);
                _pluginServices.AddScoped<ILogger>((x) => Logger);
                // Subclass registrations, including AddScopedService calls, must happen in this
                // hook. Anything added to the collection after the provider is built below does
                // not reach PluginServices.
                ConfigurePluginServices(_pluginServices);
                PluginServices = _pluginServices.BuildServiceProvider();

                Configure(PluginServices);
            }
        }

        /// <summary>
        /// Mirrors ConfigureServices for the host collection only. The plugin's own provider is not
        /// touched.
        /// </summary>
        public void RemoveServices(IServiceCollection services)
        {
            if (services != null)
                try
                {
                    services.RemoveServices(_serviceDescriptors);
                }
                catch (InvalidOperationException ex) when (ex.Message.Contains("read-only"))
                {
                    Logger?.LogWarning("No se pueden remover servicios globales porque la colección es de solo lectura.");
                }
        }

        /// <summary>
        /// Builds a manifest from the file version info of PluginPath and the event collections,
        /// writes it, optionally copies it, and then reads it back. It returns the manifest path,
        /// or null after logging any exception.
        /// </summary>
        public string GenerateManifiest()
        {
            try
            {
                Logger.LogDebug("Generando manifiesto para el plugin {PluginName}; IsExtension={IsExtension}; manifestFile={manifestFile}", PluginName, IsExtension, _manifestFile);

                var fileVersionInfo = FileVersionInfo.GetVersionInfo(PluginPath);
                // Actions and filters are flattened into one list of EventAttribute entries, each
                // tagged with its event type and priority.
                var eventAttributes = Actions.Select(x => new EventAttribute(x.FullEventName, EventType.Action, x.Priority))
                                             .Concat(Filters.Select(x => new EventAttribute(x.FullEventName, EventType.Filter, x.Priority))).ToList();

                var webServices = PluginWebServices?.Select(x => new EventAttributeWebService(x.ModuleService.Module, x.ModuleService.Service, x.FullEventName, x.EventType));
                var menus = MenuInfos?.Select(x => new EventAttributeMenu(x.ModuleService.Module, x.ModuleService.Service, x.FullEventName, x.EventType, x.Text));
                var manifest = new Manifest
                {
                    PluginName = PluginName,
                    PluginPath = fileVersionInfo.FileName,
                    ProductName = fileVersionInfo.ProductName,
                    Description = fileVersionInfo.Comments,
                    Version = fileVersionInfo.FileVersion,
                    CompanyName = fileVersionInfo.CompanyName,
                    LegalCopyright = fileVersionInfo.LegalCopyright,
                    EventAttributes = eventAttributes,
                    WebServices = webServices.ToList(),
                    Menus = menus?.ToList(),
                    Attributes = []
                };

                if (this is IPluginExtension extension)
                {
                    Logger?.LogDebug("El plugin es de tipo extensión para {PluginModuleName}", extension.PluginModuleName);
                    manifest.IsExtension = true;
                    manifest.PluginModuleName = extension.PluginModuleName;
                }

                // The in-memory Manifest is set before the file is written. If the write throws,
                // Manifest already holds the new value while the method returns null.
                SetManifest(manifest, true);
                SaveManifest(manifest);

                if (!string.IsNullOrEmpty(_manifestFileAux))
                {
                    Logger?.LogDebug("Copiando el archivo {sourceFileName} al archivo {destFileName}", _manifestFile, _manifestFileAux);
                    Directory.CreateDirectory(Path.GetDirectoryName(_manifestFileAux));
                    // Overwrites any existing copy so the copy under bin matches the main file.
                    File.Copy(_manifestFile, _manifestFileAux, true);
                }

                // The parsed result is discarded. The read-back only makes a file that cannot be
                // parsed throw into the catch block, so the method returns null.
                var _ = JsonSerializer.Deserialize<Manifest>(File.ReadAllText(_manifestFile));
                return _manifestFile;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error generando manifiesto para {PluginName}.", PluginName);
            }

            return null;
        }

        /// <summary>
        /// When the file is missing, a new manifest is written and returned (null if that fails).
        /// </summary>
        public virtual Manifest GetManifest()
        {
            // When the file exists, the parsed manifest is returned without updating the Manifest
            // property; SetupClass stores it through SetManifest.
            if (File.Exists(_manifestFile))
            {
                return JsonSerializer.Deserialize<Manifest>(File.ReadAllText(_manifestFile));
            }
            else
                GenerateManifiest();

            // After generation this is the value GenerateManifiest set. If generation failed
            // before SetManifest, it is whatever was held before, which is null for a newly
            // constructed plugin.
            return Manifest;
        }

        public virtual void Install()
        {
            if (!IsInstalled)
            {
                Logger.LogInformation("Instalando el plugin {PluginName}", PluginName);

                // Activation follows only on a successful install, so a failed install leaves both
                // flags false.
                IsInstalled = InstallPlugin();

                if (IsInstalled)
                    Activate();
            }
            else
                Logger.LogInformation("El plugin {PluginName} ya está instalado", PluginName);
        }

        /// <summary>
        /// Order: deactivate, run the subclass cleanup, clear the flag, notify, and then dispose.
        /// Handlers of NotifyUninstalled still see populated collections, because Dispose clears
        /// them afterwards.
        /// </summary>
        public virtual void Uninstall()
        {
            if (IsInstalled)
            {
                // Si está activo, desactivarlo.
                Deactivate();

                Logger.LogInformation("Desinstalando el plugin {PluginName}.", PluginName);

                UninstallPlugin();

                IsInstalled = false;

                // El plugin se desinstaló; enviar evento con la referencia del objeto actual.
                NotifyUninstalled?.Invoke(this);

                // Liberamos los recursos del plugin.
                Dispose();
            }
            else
                Logger.LogInformation("El plugin {PluginName} no está instalado.", PluginName);
        }

        public virtual void Activate()
        {
            // Activate marks the plugin installed even when called directly, without InstallPlugin
            // running.
            IsInstalled = true;
            if (IsActivated)
                Logger.LogInformation("El plugin {PluginName} ya está activo", PluginName);
            else
            {
                IsActivated = true;
                Logger.LogInformation("Activando el plugin {PluginName}", PluginName);

                // Registrar las acciones las extensiones.
                AddEventHandlers();
            }
        }

        /// <summary>
        /// Only clears the flag and logs. It makes no calls to APIServices.
        /// </summary>
        public virtual void Deactivate()
        {
            if (IsInstalled && IsActivated)
            {
                IsActivated = false;

                Logger.LogInformation("Desactivando el plugin {PluginName}", PluginName);
            }
            else
                Logger.LogInformation("El plugin {PluginName} no está activo", PluginName);
        }

        public virtual void Add(string pluginName)
        {
            // Requires Manifest and its Dependencies list to be set. A name already present causes
            // no write and no NotifyChanged.
            if (!Manifest.Dependencies.Contains(pluginName))
            {
                Manifest.Dependencies.Add(pluginName);
                SaveManifest(Manifest);

                NotifyChanged?.Invoke(this);
            }
        }

        public virtual void Remove(string pluginName)
        {
            // Only an existing entry is removed and saved, and only then are listeners notified.
            if (Manifest.Dependencies.Contains(pluginName))
            {
                Manifest.Dependencies.Remove(pluginName);
                SaveManifest(Manifest);

                NotifyChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Looks first in this plugin's Actions by short EventName, then asks the host. For
        /// example, FindAction("Saved") with no module name queries the host with PluginName as the
        /// module.
        /// </summary>
        public IEvent FindAction(string eventName, string pluginModuleName = null)
        {
            IEvent action = Actions.FirstOrDefault(x => x.EventName == eventName);

            if (action == null)
            {
                if (string.IsNullOrEmpty(pluginModuleName))
                    pluginModuleName = PluginName;
                action = APIServices.FindEvent(pluginModuleName, eventName, EventType.Action);
            }

            return action;
        }

        public IEvent FindFilter(string eventName, string pluginModuleName = null)
        {
            IEvent filter = Filters.FirstOrDefault(x => x.EventName == eventName);

            if (filter == null)
            {
                if (string.IsNullOrEmpty(pluginModuleName))
                    pluginModuleName = PluginName;
                filter = APIServices.FindEvent(pluginModuleName, eventName, EventType.Filter);
            }

            return filter;
        }

        /// <summary>
        /// Configura la clase
        /// </summary>
        protected virtual void SetupClass()
        {
            // SetupEvents fills the collections, and null entries it added are dropped before
            // anything else reads them.
            SetupEvents();

            Actions.RemoveWhere(x => x == null);
            Filters.RemoveWhere(x => x == null);
            MenuInfos.RemoveWhere(x => x == null);
            PluginWebServices.RemoveWhere(x => x == null);

            // Each filter that is also an IWebServiceFilter is exposed as a web service too.
            // Because the target is a HashSet, its equality rules decide whether an entry is a
            // duplicate.
            foreach (var filter in Filters.Where(x => x is IWebServiceFilter).Select(x => x as IWebServiceFilter))
            {
                var webService = new WebService(filter.ModuleService, filter);
                PluginWebServices.Add(webService);
            }

            // After the events, so a manifest generated now lists them. Without the host no
            // manifest is loaded, so Manifest keeps whatever was set before.
            if (APIServices != null)
                SetManifest(GetManifest(), false);
        }

        /// <summary>
        /// Agregar eventos (si existen)
        /// </summary>
        protected virtual void AddEventHandlers()
        {
            // Crear las acciones y filtros si no existen.
            if (!IsExtension)
            {
                // Only a non-extension plugin creates event names, each distinct name once. An
                // extension attaches handlers to events it expects to already exist.
                foreach (var action in Actions.Select(x => x.FullEventName).Distinct())
                {
                    APIServices.CreateAction(action);
                }

                foreach (var filter in Filters.Select(x => x.FullEventName).Distinct())
                {
                    APIServices.CreateFilter(filter);
                }
            }

            //Agregar las acciones al servicio de Eventos.
            foreach (var action in Actions)
            {
                APIServices.AddAction(this, action);
            }

            // Agregar la lista de filtros.
            foreach (var filter in Filters)
            {
                APIServices.AddFilter(this, filter);
            }

            foreach (var menu in MenuInfos)
            {
                APIServices.AddMenu(menu);
            }

            foreach (var webService in PluginWebServices)
            {
                APIServices.AddWebService(webService);
            }
        }

        /// <summary>
        /// Configura los servicios adicionales del plugin
        /// </summary>
        protected virtual void ConfigurePluginServices(IServiceCollection services)
        {
        }

        /// <summary>
        /// Configura el contenedor
        /// </summary>
        /// <param name="serviceProvider"></param>
        protected virtual void Configure(IServiceProvider serviceProvider)
        {
            // The base hook only rejects a null provider. Overrides get the already built plugin
            // provider.
            ArgumentNullException.ThrowIfNull(serviceProvider, "serviceProvider");
        }

        /// <summary>
        /// Resolves the service from the host provider immediately and registers a factory that
        /// returns that same instance, so every scope of the plugin provider shares the host's
        /// object.
        /// </summary>
        protected IServiceCollection AddScopedService<TService>() where TService : class
        {
            TService service = ApplicationServices.GetRequiredService<TService>();
            return _pluginServices.AddScoped(x => service);
        }

        /// <summary>
        /// Matches the short EventName, not FullEventName, and returns the first match or null.
        /// </summary>
        protected IEvent FindEvent(IEnumerable<IEvent> events, string eventName)
        {
            return events.FirstOrDefault(x => x.EventName == eventName);
        }

        /// <summary>
        /// (Re)Generates manifiest file
        /// </summary>
        private void SaveManifest(Manifest manifest)
        {
            // Creates the Properties folder when needed, and serializes with the shared kernel
            // options before taking the lock.
            Directory.CreateDirectory(Path.GetDirectoryName(_manifestFile));
            var jsonFile = JsonSerializer.Serialize(manifest, KernelHelper.SerializerOptions);

            lock (_manifestFile)
            {
                Logger?.LogDebug("Escribiendo archivo manifiesto para {manifestFile}", _manifestFile);
                File.WriteAllText(_manifestFile, jsonFile);
                Logger?.LogDebug("Archivo manifiesto generado para {manifestFile}", _manifestFile);
            }
        }

        private void SetupManifestFilePath(string pluginPath)
        {
            _manifestFileAux = null;
            string basePath = Path.GetDirectoryName(pluginPath);
            // When the plugin runs from a build folder, the main manifest goes above bin and a
            // copy goes under bin. For /src/Shop/bin/Debug/Shop.dll the main file is
            // /src/Shop/Properties/{PluginName}.Manifest.json and the copy is
            // /src/Shop/bin/Debug/Properties/{PluginName}.Manifest.json. IndexOf gives -1 when
            // the bin folder is absent, so the check is index > 0.
            var bin = $"{Path.DirectorySeparatorChar}bin{Path.DirectorySeparatorChar}";
            var index = basePath?.IndexOf(bin) ?? 0;
            if (index > 0)
            {
                _manifestFileAux = Path.Combine(basePath, "Properties", $"{PluginName}.Manifest.json");
                // Cuts basePath just before the separator that precedes bin, so the main manifest
                // goes beside the project folder's Properties.
                basePath = basePath[..index];
            }

            _manifestFile = Path.Combine(basePath, "Properties", $"{PluginName}.Manifest.json");
        }

        /// <summary>
        /// Builds a single-line console logger for plugins running without a host. The returned
        /// provider lives as long as the logger taken from it.
        /// </summary>
        private static ServiceProvider PrivateConfigureServices(ServiceCollection serviceCollection)
        {
            serviceCollection.AddLogging((loggingBuilder) => loggingBuilder.AddSimpleConsole(options =>
            {
                options.IncludeScopes = false;
                options.SingleLine = true;
                options.TimestampFormat = @"yyyy/MMM/dd HH:mm:ss.fff ";
            }));
            return serviceCollection.BuildServiceProvider();
        }


        /// <summary>
        /// _disposed is set first, so re-entry through Deactivate, the finalizer or a second
        /// Dispose call does nothing. Collections are cleared on both paths, and only the explicit
        /// path disposes PluginServices.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;

                if (IsActivated)
                    Deactivate();

                Logger?.LogInformation("PluginModuleBase.Dispose; acciones:{Actions}; filtros: {Filters}; menus: {Menus}; servicios Web: {WebServices}", Actions.Count, Filters.Count, MenuInfos.Count, PluginWebServices.Count);
                Logger?.LogInformation("\tAcciones: {Actions}", Actions.Select(x => x.FullEventName));
                Logger?.LogInformation("\tFiltros: {Filters}", Filters.Select(x => x.FullEventName));
                Logger?.LogInformation("\tMenus: {Menus}", MenuInfos.Select(x => x.ModuleService));
                Logger?.LogInformation("\tWebServices: {WebServices}", PluginWebServices.Select(x => x.ModuleService));

                Actions?.Clear();
                Filters?.Clear();
                MenuInfos?.Clear();
                PluginWebServices?.Clear();

                if (disposing)
                {
                    // Código para hacer limpieza de las propiedades o campos administrados
                    (PluginServices as IDisposable)?.Dispose();
                    // Forces a full collection, waits for finalizers, and then collects again so
                    // that objects released by those finalizers are reclaimed.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
        }

        ~PluginModuleBase()
        {
            // The finalizer path passes false, so PluginServices is left alone and only the flags
            // and collections are reset.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer is skipped, so cleanup does not run a second
            // time.
            GC.SuppressFinalize(this);
        }
    }
}
