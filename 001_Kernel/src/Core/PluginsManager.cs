/*
 * Loads, tracks and unloads plugin assemblies listed in Plugins.json, and keeps the registry of
 * named actions and filters that plugins subscribe to. ProcessCommand drives it. An Install either
 * copies one plugin in or reloads all plugins from the list, with GetPluginLoaders building a
 * collectible PluginLoader for each configured entry and modules instantiated before extensions.
 * Each matching plugin then gets its command, and SavePluginsList writes the state back. A name
 * must be created with CreateAction or CreateFilter before subscribers can attach, and DoAction
 * and DoFilter run the subscribers by ascending Priority. ClearPlugins undoes the shared lists for
 * one plugin or for all. A ConfigurationMonitor on the file triggers a full reinstall, so
 * monitoring is paused while this class writes the file.
 */
using McMaster.NETCore.Plugins;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Kernel.Core.Security;
using Kernel.ErrorHandler;
using Kernel.Helper;
using Kernel.Helpers;
using Kernel.Helpers.Extensions;
using Kernel.Plugins;
using Kernel.Plugins.Events;
using Kernel.WebAPI;
using Kernel.WebApp;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using Action = Kernel.Plugins.Events.Action;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Builder;

namespace Kernel.Core
{
    /// <summary>
    /// Disposing an instance runs ReleaseResources, which clears every loaded plugin, its services
    /// and its loaders, and also empties the action and filter registry.
    /// </summary>
    public class PluginsManager : IDisposable
    {
        /// <summary>
        /// Static, so one lock is shared by every instance in the process. SavePluginsList holds it
        /// for the whole read, compare and write of Plugins.json.
        /// </summary>
        static readonly System.Threading.Lock _pluginsConfigFile = new();
        static readonly System.Threading.Lock _pluginsConfigFileLock = new();
        /// <summary>
        /// Full path of Plugins.json, set once from the current directory in the constructor. Both
        /// SavePluginsList and GetManifestAndInstall rely on it staying fixed.
        /// </summary>
        private readonly string _pluginsConfig;
        /// <summary>
        /// Stays null when Plugins.json could not be found after the constructor's save attempt.
        /// MonitoringEnabled checks for null before using it.
        /// </summary>
        private readonly ConfigurationMonitor _configurationMonitor;
        /// <summary>
        /// GetPluginLoaders unloads every context held here and then empties the set before it
        /// builds new loaders.
        /// </summary>
        private readonly HashSet<AssemblyLoadContext> _loadedAssemblies = new();
        /// <summary>
        /// Holds only loaders that produced at least one plugin instance. ClearPlugins disposes and
        /// removes them, and CreatePluginInstance disposes a loader at once when it was never added
        /// here.
        /// </summary>
        private readonly HashSet<PluginLoaderEx> _pluginLoaders = new();
        /// <summary>
        /// Rebuilt on each GetPluginLoaders call with the entries skipped because they exist on
        /// disk but are not installed. UninstallPlugin uses it to delete their folders when no
        /// loaded plugin matches the name.
        /// </summary>
        private readonly HashSet<PluginLoaderEx> _ignoredPlugins = new();
        /// <summary>
        /// Makes Dispose(bool) run its release steps only the first time it is called.
        /// </summary>
        private bool _disposed;

        #region Public Properties

        public IKernelApp KernelApp { get; }
        /// <summary>
        /// Holds the default assembly of each loader that produced a plugin, with at most one entry
        /// per assembly FullName. ClearPlugins removes entries for one plugin or clears them all.
        /// </summary>
        public HashSet<Assembly> Assemblies { get; } = new();

        /// <summary>
        /// Without a monitor the getter returns false and the setter does nothing, so callers can
        /// save and restore the flag safely either way.
        /// </summary>
        protected bool MonitoringEnabled
        {
            get => _configurationMonitor?.MonitoringEnabled ?? false;
            set
            {
                if (_configurationMonitor != null)
                    _configurationMonitor.MonitoringEnabled = value;
            }
        }
        /// <summary>
        /// Passing a null name makes ProcessCommand clear everything, load every installed entry
        /// from Plugins.json and send Install to each plugin.
        /// </summary>
        public void StartPlugins()
        {
            ProcessCommand(Command.Install, null);
        }

        #endregion

        #region Protected Properties

        protected IConfiguration GlobalConfiguration { get; }
        /// <summary>
        /// Built from Plugins.json with reloadOnChange on. It stays null when the file is missing,
        /// in which case GetPluginLoaders logs an error and loads nothing.
        /// </summary>
        protected IConfiguration? PluginsConfiguration { get; set; }
        protected ILogger<PluginsManager> Logger { get; }
        protected HashSet<IPluginModule> Plugins { get; } = new();
        /// <summary>
        /// Rebuilt by GetPluginLoaders from each configured entry's event attributes, with each one
        /// tagged with its plugin path. The AddAction and AddFilter overloads use it so the
        /// configured priority replaces the one given in code.
        /// </summary>
        internal List<EventAttributeEx> PluginEventAttributes { get; } = new();
        /// <summary>
        /// Keys are full event names of the form module name, dot, event name. Each key maps to the
        /// subscribers attached to it.
        /// </summary>
        protected Dictionary<string, HashSet<Action>> Actions { get; } = new();
        protected Dictionary<string, HashSet<IFilter>> Filters { get; } = new();
        /// <summary>
        /// Mirrors the Plugins section of Plugins.json, with modules ordered before extensions and
        /// then sorted by name. SavePluginsList serializes this list, and install and uninstall
        /// edit it.
        /// </summary>
        internal List<Configuration> PluginConfigurationList { get; set; } = new();

        #endregion

        #region Public and Internal Methods

        /// <summary>
        /// The order matters here: the file is created when missing, the configuration is built
        /// from it, the entry list is read, and only then does the monitor start. This means the
        /// first save runs while no monitor exists yet.
        /// </summary>
        public PluginsManager(IConfiguration configuration, IKernelApp kernelApp, ILogger<PluginsManager> logger)
        {
            GlobalConfiguration = configuration;
            KernelApp = kernelApp;
            Logger = logger;

            // Get List of Plugins configued in a file
            _pluginsConfig = Path.Combine(Directory.GetCurrentDirectory(), "Plugins.json");
            if (!File.Exists(_pluginsConfig))
            {
                Logger.LogWarning("Creando un archivo de configuración en la ruta {pluginsConfig} porque no existe", _pluginsConfig);
                // PluginConfigurationList is still empty at this point, so the new file holds an
                // empty plugin list. The monitor is still null, so MonitoringEnabled reads false
                // during this write.
                SavePluginsList();
            }

            // Checked again because the save above may not have produced a file. Only an existing
            // file gets a configuration and a monitor.
            if (File.Exists(_pluginsConfig))
            {
                // reloadOnChange keeps PluginsConfiguration current, and
                // LoadPluginConfigurationList reads it again whenever the monitor reports a
                // change.
                PluginsConfiguration = new ConfigurationBuilder().SetBasePath(Directory.GetCurrentDirectory()).AddJsonFile(Path.GetFileName(_pluginsConfig), optional: false, reloadOnChange: true).Build();
                LoadPluginConfigurationList();
                _configurationMonitor = new ConfigurationMonitor(logger, _pluginsConfig, PluginsConfiguration, OnConfigurationChanged);
            }
            else
            {
                Logger.LogError("No existe el archivo de configuración de los plugins en la ruta {pluginsConfig}", _pluginsConfig);
            }
        }

        /// <summary>
        /// Permite agregar una acción
        /// </summary>
        /// <param name="fullEventName">Nombre de la acción</param>
        public void CreateAction(string fullEventName)
        {
            // Creating a name twice only logs a warning. The existing set and its subscribers are
            // kept, not replaced.
            lock (Actions)
            {
                //Verificar si ya existe
                if (Actions.ContainsKey(fullEventName))
                {
                    Logger?.LogWarning("La acción {fullEventName} ya existe", fullEventName);
                    return;
                }

                Logger?.LogInformation("CreateAction para {fullEventName}", fullEventName);
                // AddAction attaches subscribers only to names created here. Any other name is
                // logged and dropped.
                Actions.Add(fullEventName, new HashSet<Action>());
            }
        }

        /// <summary>
        /// Permite agregar un filtro
        /// </summary>
        /// <param name="fullEventName">Nombre del filtro</param>
        public void CreateFilter(string fullEventName)
        {
            lock (Filters)
            {
                //Verificar si ya existe
                if (Filters.ContainsKey(fullEventName))
                {
                    Logger?.LogWarning("El filtro {fullEventName} ya existe", fullEventName);
                    return;
                }

                Logger?.LogInformation("CreateFilter para {fullEventName}", fullEventName);
                Filters.Add(fullEventName, new HashSet<IFilter>());
            }
        }

        /// <summary>
        /// Removes the name and empties its set. An unknown name only produces the log line.
        /// </summary>
        public void RemoveAction(string fullEventName)
        {
            lock (Actions)
            {
                Logger?.LogInformation("RemoveAction para {PluginName}", fullEventName);
                if (Actions.Remove(fullEventName, out HashSet<Action>? pluginActions))
                    pluginActions.Clear();
            }
        }

        /// <summary>
        /// Same as RemoveAction but for filters. The set removed from the dictionary is emptied as
        /// well.
        /// </summary>
        public void RemoveFilter(string fullEventName)
        {
            lock (Filters)
            {
                Logger?.LogInformation("RemoveFilter para {PluginName}", fullEventName);
                if (Filters.Remove(fullEventName, out HashSet<IFilter> pluginFilters))
                    pluginFilters.Clear();
            }
        }

        /// <summary>
        /// The full name joins the two parts with a dot. For example, module "Orders" and event
        /// "Created" give "Orders.Created". The default priority of 10 is replaced when an
        /// attribute with that name and this plugin's path exists.
        /// </summary>
        public void AddAction(IPluginModule pluginCore, string pluginModuleName, string eventName, ActionCallback action, int priority = 10)
        {
            var fullEventName = $"{pluginModuleName}.{eventName}";
            var attribute = PluginEventAttributes.FirstOrDefault(x => x.FullEventName == fullEventName && x.PluginPath == pluginCore.PluginPath);
            if (attribute != null)
                priority = attribute.Priority;

            AddAction(pluginCore, new Action(pluginModuleName, eventName, action, priority));
        }

        /// <summary>
        /// The attribute lookup is repeated here, so Action objects passed in directly also take
        /// the configured priority. Since the store is a HashSet, adding an equal Action again
        /// leaves the set unchanged.
        /// </summary>
        public void AddAction(IPluginModule pluginCore, Action pluginAction)
        {
            if (Actions.TryGetValue(pluginAction.FullEventName, out HashSet<Action>? actions))
            {
                var attribute = PluginEventAttributes.FirstOrDefault(x => x.FullEventName == pluginAction.FullEventName && x.PluginPath == pluginCore.PluginPath);
                if (attribute != null)
                    pluginAction.Priority = attribute.Priority;

                Logger.LogInformation("AddAction para {FullEventName} del plugin {PluginName}", pluginAction.FullEventName, pluginCore.PluginName);
                actions.Add(pluginAction);
            }
            else
            {
                Logger.LogWarning("La acción {FullEventName} no ha sido creada", pluginAction.FullEventName);
            }
        }

        /// <summary>
        /// Each action goes through AddAction on its own, so names that were never created are
        /// skipped one by one with a warning.
        /// </summary>
        public void AddActions(IPluginModule pluginCore, IEnumerable<Action> actions)
        {
            foreach (var action in actions)
                AddAction(pluginCore, action);
        }
        /// <summary>
        /// The serialize flag becomes the filter's SerializeResult. DoFilter reads it to decide
        /// whether the previous filter's result is turned into a JSON string before this filter
        /// receives it.
        /// </summary>
        public void AddFilter<T>(IPluginModule pluginCore, [DisallowNull] string pluginModuleName, [DisallowNull] string eventName, FilterCallback<T> filter, int priority = 10, bool serialize = true)
        {
            var fullEventName = $"{pluginModuleName}.{eventName}";
            var attribute = PluginEventAttributes.FirstOrDefault(x => x.FullEventName == fullEventName && x.PluginPath == pluginCore.PluginPath);
            if (attribute != null)
                priority = attribute.Priority;

            AddFilter(pluginCore, new Filter<T>(pluginModuleName, eventName, filter, priority, serialize));
        }

        /// <summary>
        /// Returns the first subscriber in the set's own order, not the one with the lowest
        /// priority. It returns null for an unknown name, an empty set, or an event type other than
        /// Action or Filter.
        /// </summary>
        public IEvent? FindEvent(string pluginModuleName, string eventName, EventType eventType)
        {
            var fullEventName = $"{pluginModuleName}.{eventName}";
            switch (eventType)
            {
                case EventType.Action:
                    if (Actions.TryGetValue(fullEventName, out HashSet<Action>? actions) && actions?.Count > 0)
                    {
                        return actions.First();
                    }
                    break;
                case EventType.Filter:
                    if (Filters.TryGetValue(fullEventName, out HashSet<IFilter>? filters) && filters?.Count > 0)
                    {
                        return filters.First();
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// A filter whose name was never created with CreateFilter is logged and not stored. When
        /// the name exists, the configured attribute priority replaces the filter's own.
        /// </summary>
        public void AddFilter(IPluginModule pluginCore, IFilter pluginFilter)
        {
            if (Filters.TryGetValue(pluginFilter.FullEventName, out HashSet<IFilter>? filters))
            {
                var attribute = PluginEventAttributes.FirstOrDefault(x => x.FullEventName == pluginFilter.FullEventName && x.PluginPath == pluginCore.PluginPath);
                if (attribute != null)
                    pluginFilter.Priority = attribute.Priority;

                Logger.LogInformation("AddFilter para {FullEventName} del plugin {PluginName}", pluginFilter.FullEventName, pluginCore.PluginName);
                filters.Add(pluginFilter);
            }
            else
            {
                Logger.LogWarning("El filtro {FullEventName} no ha sido creado", pluginFilter.FullEventName);
            }
        }

        /// <summary>
        /// Each filter goes through AddFilter on its own, so one uncreated name does not stop the
        /// rest.
        /// </summary>
        public void AddFilters(IPluginModule pluginCore, IEnumerable<IFilter> filters)
        {
            foreach (var filter in filters)
                AddFilter(pluginCore, filter);
        }

        /// <summary>
        /// Removes one subscriber but keeps the name even when its set becomes empty, unlike
        /// ClearEvent, which removes the empty name.
        /// </summary>
        public void DeleteAction(string fullEventName, Action action)
        {
            if (Actions.TryGetValue(fullEventName, out HashSet<Action>? actions))
            {
                if (actions.Contains(action))
                {
                    Logger.LogInformation("DeleteAction para {PluginName}", fullEventName);
                    actions.Remove(action);
                }
            }
        }

        /// <summary>
        /// Works like DeleteAction: a missing name or subscriber does nothing, and the name stays
        /// registered.
        /// </summary>
        public void DeleteFilter(string fullEventName, IFilter filter)
        {
            if (Filters.TryGetValue(fullEventName, out HashSet<IFilter>? filters))
            {
                if (filters.Contains(filter))
                {
                    Logger.LogInformation("DeleteFilter para {PluginName}", fullEventName);
                    filters.Remove(filter);
                }
            }
        }

        /// <summary>
        /// An unknown name does nothing and throws nothing. Subscribers run one after another, in
        /// priority order, on the calling thread.
        /// </summary>
        public void DoAction(string fullEventName, object[]? args)
        {
            if (Actions.TryGetValue(fullEventName, out HashSet<Action>? actions))
            {
                try
                {
                    // The subscribers are copied in ascending Priority into a local set. Only the
                    // loop below uses that copy; the set stored in Actions is left as it is.
                    var newHash = new HashSet<Action>();
                    foreach (var action in actions.OrderBy(x => x.Priority))
                        newHash.Add(action);
                    actions = newHash;

                    Logger.LogDebug("Hay {Count} acciones para procesar para {fullEventName}", actions.Count, fullEventName);
                    // Copying args to a list lets GetTokenGuid strip a leading LoginToken without
                    // changing the caller's array.
                    var parameters = args?.ToList() ?? new List<object>();
                    var tokenGuid = GetTokenGuid(parameters);
                    foreach (var action in actions)
                    {
                        // Locking the action makes setting TokenGuid and calling DoAction one
                        // step. Concurrent calls on the same action therefore cannot swap tokens
                        // between the two.
                        lock (action)
                        {
                            action.TokenGuid = tokenGuid;
                            action.DoAction(parameters.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The first subscriber that throws stops the rest. Its exception is logged and
                    // rethrown wrapped in a KernelException.
                    var kex = new KernelException(ex, KernelModules.Core, KernelErrors.PluginsManagerDoAction);
                    var message = kex.Message + ex.Message;
                    Logger.LogError(ex, "{errorMessage}", message);
                    throw kex;
                }
            }
        }

        /// <summary>
        /// Runs the filters as a chain, where each filter's result becomes the first argument of
        /// the next one. For example, with args [a, b] and filters F1, F2, F3: F1 gets [a, b] and
        /// returns r1, F2 gets [r1, a, b], and F3 gets [r2, a, b]. An unknown name returns
        /// default(T).
        /// </summary>
        public T? DoFilter<T>(string fullEventName, object?[]? args)
        {
            object? result = null;
            if (Filters.TryGetValue(fullEventName, out HashSet<IFilter>? filters))
            {
                // The chain order comes from this copy, built in ascending Priority. The stored
                // set is not reordered.
                var newHash = new HashSet<IFilter>();
                foreach (var filter in filters.OrderBy(x => x.Priority))
                    newHash.Add(filter);
                filters = newHash;

                var parameters = args?.ToList() ?? new List<object?>();
                var count = 0;
                // Remembers which filter was running, so the error log can name it if the chain
                // fails.
                IFilter currentFilter = null;
                // Any leading LoginToken is removed before the first filter runs, so filters only
                // see the remaining arguments.
                var tokenGuid = GetTokenGuid(parameters);
                try
                {
                    Logger.LogDebug("Hay {Count} filtros para procesar para {fullEventName}", filters.Count, fullEventName);
                    foreach (var filter in filters)
                    {
                        currentFilter = filter;
                        Logger.LogDebug("tokenGuid={tokenGuid}; count={count}", tokenGuid, count);
                        // The first filter gets the arguments unchanged. Later filters get the
                        // running result in slot 0.
                        if (count > 0)
                        {
                            // With SerializeResult, the running result is passed on as JSON. For
                            // example, an integer 5 reaches the next filter as the string "5".
                            if (filter.SerializeResult)
                                result = JsonSerializer.Serialize(result);

                            // The result is inserted only once, before the second filter. After
                            // that it overwrites slot 0, so the original arguments keep their
                            // positions.
                            if (count == 1)
                                parameters.Insert(0, result);
                            else
                                parameters[0] = result;
                        }
                        Logger.LogDebug("DoFilter para {EventName}. Priority={Priority}; Count={count}", filter.EventName, filter.Priority, count);
                        // Setting TokenGuid and calling DoFilter happen under the filter's lock,
                        // so parallel chains that use the same filter do not mix tokens.
                        lock (filter)
                        {
                            filter.TokenGuid = tokenGuid;
                            result = filter.DoFilter(parameters.ToArray());
                            count++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    var message = "Error in DoFilter. " + ex.Message;
                    Logger.LogError(ex, "{message}", message);
                    Logger.LogDebug("Contenido resultado {count}: filter: {FullEventName}; {result}", count, currentFilter?.FullEventName, result);
                    // A string caller gets the text from GetWebExceptionMessage as the result
                    // instead of an exception. Any other T gets a KernelException.
                    if (typeof(T) == typeof(string))
                    {
                        message += Environment.NewLine + NEException.GetExceptionMessage(ex);
                        result = NEException.GetWebExceptionMessage(ex);
                    }
                    else
                        throw new KernelException(ex, KernelModules.Core, KernelErrors.PluginsManagerDoFilter);
                }
            }
            // A string caller gets a non-string result as JSON, so for example a result of 5
            // returns "5"; a null result stays null. Other types are cast directly.
            if (result != null && result.GetType() != typeof(T))
            {
                if (typeof(T) == typeof(string))
                    result = JsonSerializer.Serialize(result);
            }
            // A null result becomes default(T). A non-null result of another type is cast
            // directly, and the cast throws if the types are incompatible.
            return result == null ? default : (T)result;
        }

        /// <summary>
        /// For Install, pluginName is a path to a manifest file, or null for every plugin. For the
        /// other commands it is a plugin name, or null for all. An optional Manifest can come as
        /// args[0]. Any exception is logged and reported as false.
        /// </summary>
        public bool ProcessCommand(Command command, string? pluginName, params object[] args)
        {
            try
            {
                Logger.LogInformation("PluginsManager.ProcessCommand; acción={action}; pluginName={pluginName}", command, pluginName ?? "todos");
                // Anything in args[0] that is not a Manifest is treated as no manifest.
                var manifest = args.Length > 0 ? args[0] as Manifest : null;

                if (command == Command.Install)
                {
                    // The path is kept because InstallPlugin replaces pluginName with the
                    // manifest's PluginName. An empty return after a real path means the install
                    // failed.
                    var pluginPath = pluginName;
                    pluginName = InstallPlugin(pluginName, manifest);
                    if (string.IsNullOrEmpty(pluginName) && !string.IsNullOrEmpty(pluginPath))
                    {
                        Logger.LogError("Invalid pluginName");
                        return false;
                    }
                }

                // After an Install, this selects the newly installed plugin by name. A null name
                // selects every loaded plugin.
                var plugins = GetPlugins(pluginName);
                Logger.LogInformation("Hay {count} plugins para procesar. {plugins}", plugins.Count, plugins.Select(x => x.PluginName));
                plugins.ForEach(plugin => ProcesssPluginCommand(plugin, command, manifest));
                if (command == Command.Deactivate)
                {
                    // clearLists is false here, so the plugins stay loaded. For a named plugin,
                    // only its events are removed through OnClearPlugin; a null name empties
                    // Actions and Filters entirely.
                    ClearPlugins(pluginName, false);
                }
                else if (command == Command.Uninstall)
                {
                    // Runs after every plugin has executed its Uninstall, so the plugins are still
                    // loaded when they receive the command.
                    UninstallPlugin(pluginName);
                }
                // Saved after every command, because ProcesssPluginCommand copies each plugin's
                // installed and activated flags into its entry.
                SavePluginsList();

                lock (Actions)
                {
                    Logger.LogInformation("Resumen para {count} acciones:", Actions.Count);
                    foreach (var action in Actions)
                        Logger.LogInformation("\tNombre:{action}; acciones: {count}", action.Key, action.Value.Count);
                }
                lock (Filters)
                {
                    Logger.LogInformation("Resumen para {count} filtros:", Filters.Count);
                    foreach (var filter in Filters)
                        Logger.LogInformation("\tNombre:{filter}; filtros: {count}", filter.Key, filter.Value.Count);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error procesando comando {command} para el plugin {pluginName}", command, pluginName);
                return false;
            }
        }

        /// <summary>
        /// Applies one command to one plugin. Dependencies are handled first, then the plugin's own
        /// method runs, any PluginModuleName change from the manifest is applied, and the flags are
        /// copied back into the plugin's configuration entry.
        /// </summary>
        private void ProcesssPluginCommand(IPluginModule plugin, Command command, Manifest manifest)
        {
            Logger.LogInformation("Procesando comando para el plugin {PluginName}", plugin.PluginName);
            Configuration pluginConfig;
            lock (PluginConfigurationList)
            {
                // The entry must match both path and name. When none matches, the command still
                // runs but nothing is written back to the list.
                pluginConfig = PluginConfigurationList.FirstOrDefault(x => x.PluginPath == plugin.PluginPath && x.PluginName == plugin.PluginName);
                if (pluginConfig == null)
                    Logger.LogWarning("No se encontró un item con los path={PluginPath} y name={PluginName}", plugin.PluginPath, plugin.PluginName);

                Logger.LogInformation("ProcesssPluginCommand: Plugin: {PluginName}; Installed: {IsInstalled}; Activated: {IsActivated}; manifest: {manifest}", plugin.PluginName, plugin.IsInstalled, plugin.IsActivated, plugin.Manifest != null);
            }
            // An extension's module is the loaded plugin whose PluginName equals the extension's
            // PluginModuleName. It is told when the extension is installed or uninstalled.
            IPluginModule coreItem = null;
            if (plugin is IPluginExtension pluginExtension)
            {
                coreItem = Plugins.FirstOrDefault(x=>x.PluginName == pluginExtension.PluginModuleName);
            }

            //Execute Deactivate/Uninstall to dependencies (if any)
            if (command == Command.Deactivate || command == Command.Uninstall)
            {
                // Each listed dependency that is currently loaded gets the same command through a
                // full ProcessCommand call, which saves Plugins.json on its own. Names of
                // dependencies that are not loaded are skipped.
                if (plugin.Manifest?.Dependencies?.Count > 0)
                {
                    Logger.LogInformation("Hay para {count} dependencias para el plugin {pluginName}", plugin.Manifest.Dependencies.Count, plugin.PluginName);
                    plugin.Manifest.Dependencies.ToList().ForEach((string dependency) =>
                    {
                        Logger.LogInformation("Ejecutando comando {command} para la dependencia {dependency}", command, dependency);
                        var item = Plugins.FirstOrDefault(x => x.PluginName == dependency);
                        if (item != null)
                            ProcessCommand(command, item.PluginName);
                    });
                }
            }

            switch (command)
            {
                case Command.Install:
                    plugin.Install();
                    // coreItem stays null for modules and for extensions whose module is not
                    // loaded, so Add and Remove are called only when that module exists.
                    if (coreItem != null)
                        coreItem.Add(plugin.PluginName);
                    break;
                case Command.Uninstall:
                    plugin.Uninstall();
                    if (coreItem != null)
                        coreItem.Remove(plugin.PluginName);
                    break;
                case Command.Activate:
                    plugin.Activate();
                    break;
                case Command.Deactivate:
                    plugin.Deactivate();
                    break;
            }

            if (plugin.Manifest == null)
            {
                Logger.LogError("El manifiesto para el plugin {pluginName} es nulo", plugin.PluginName);
            }
            else if (manifest != null)
            {
                // Only a non-empty PluginModuleName that differs from the current one is applied,
                // so a manifest without one leaves the value as it is.
                if (!string.IsNullOrEmpty(manifest.PluginModuleName) && manifest.PluginModuleName != plugin.Manifest.PluginModuleName)
                {
                    Logger.LogInformation("Actualizando el valor de PluginModuleName de {PluginModuleName} a {NewPluginModuleName}", plugin.Manifest.PluginModuleName, manifest.PluginModuleName);
                    plugin.Manifest.PluginModuleName = manifest.PluginModuleName;
                }
            }

            //Actualizar información del plugin
            pluginConfig?.CopyValues(plugin);
            Logger.LogInformation("Terminando ProcesssPluginCommand.{command} para plugin: {PluginName}; Installed: {IsInstalled}; Activated: {IsActivated}", command, plugin.PluginName, plugin.IsInstalled, plugin.IsActivated);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// An empty path clears every plugin and reloads all installed entries. A path copies one
        /// plugin in through GetManifestAndInstall and loads only that name. It returns the plugin
        /// name, or an empty string on failure.
        /// </summary>
        protected string InstallPlugin(string pluginPath, Manifest manifest)
        {
            Logger.LogInformation("InstallPlugins para {pluginName}; manifest={Manifest}", pluginPath ?? "todos", manifest != null);
            var pluginName = string.Empty;

            if (string.IsNullOrEmpty(pluginPath))
            {
                // pluginName stays empty, so the LoadPlugins call below loads every configured
                // entry.
                ClearPlugins(pluginPath, true);
            }
            else if (!GetManifestAndInstall(pluginPath, manifest, out pluginName))
            {
                Logger.LogError("Error en GetManifestAndInstall para plugin {path}", pluginPath);
                return string.Empty;
            }

            LoadPlugins(pluginName);
            // Turned back on because a full ClearPlugins switches monitoring off.
            MonitoringEnabled = true;
            return pluginName;
        }

        /// <summary>
        /// With a null name every loaded plugin is removed. A folder is deleted only when the
        /// plugin is the single loaded plugin in it; for example, two plugin types from one
        /// assembly give a count of 2, and the folder is kept.
        /// </summary>
        protected virtual void UninstallPlugin(string pluginName)
        {
            Logger.LogInformation("UninstallPlugin para {pluginName}", pluginName ?? "todos");
            var plugins = GetPlugins(pluginName);
            Logger.LogInformation("Eliminando {count} plugins", plugins.Count);
            foreach (var plugin in plugins)
            {
                var path = plugin.PluginPath;
                var pluginDir = Path.GetDirectoryName(path);
                // Plugins are grouped by the folder of their assembly path, so plugins sharing a
                // folder protect it from deletion.
                var pluginsFromPath = Plugins.Where(x => Path.GetDirectoryName(x.PluginPath) == pluginDir).ToList();
                Logger.LogInformation("Hay {count} plugins relacionados con el plugin {pluginName} en el directorio {pluginDir}", pluginsFromPath.Count, pluginName, pluginDir);
                Logger.LogInformation("Estos son: {plugins}", pluginsFromPath.Select(x => x.PluginName));
                if (pluginsFromPath.Count == 1)
                {
                    if (Directory.Exists(pluginDir))
                    {
                        Logger.LogInformation("Eliminando los archivos del plugin {PluginName} de la ruta {PluginPath}", plugin.PluginName, plugin.PluginPath);
                        Directory.Delete(pluginDir, true);
                    }
                    else
                    {
                        Logger.LogError("El directorio {pluginDir} no existe", pluginDir);
                    }
                }
                else
                {
                    Logger.LogInformation("No se va a eliminar el directorio {pluginDir} porque tiene plugins activos", pluginDir);
                }
            }
            // clearLists is true, so the plugins' services, instances and loaders are released
            // after their files are handled.
            ClearPlugins(pluginName, true);
            // No loaded plugin matched, as happens when the entry exists but was never installed.
            // In that case the skipped entries with this name are the ones whose folders are
            // deleted.
            if (plugins.Count == 0)
            {
                var ignoredPlugins = _ignoredPlugins.Where(x => x.PluginName == pluginName).ToHashSet();
                if (ignoredPlugins.Count > 0)
                {
                    Logger.LogInformation("Eliminando {count} plugins no instalados", ignoredPlugins.Count);
                    foreach (var plugin in ignoredPlugins)
                    {
                        var pluginDir = Path.GetDirectoryName(plugin.PluginPath);
                        if (Directory.Exists(pluginDir))
                        {
                            Logger.LogInformation("Eliminando los archivos del plugin {PluginName} de la ruta {PluginPath}", plugin.PluginName, plugin.PluginPath);
                            Directory.Delete(pluginDir, true);
                        }
                    }
                }
            }
            // Dropping the entries means the next SavePluginsList leaves this plugin out of
            // Plugins.json.
            PluginConfigurationList.Where(x => x.PluginName == pluginName).ToList().ForEach(item => PluginConfigurationList.Remove(item));
        }

        protected virtual void ReleaseResources()
        {
            Logger.LogInformation("In ReleaseResources");

            // Passing null with clearLists true takes the full path of ClearPlugins, which empties
            // every list and disposes every loader.
            ClearPlugins(null, true);
        }

        /// <summary>
        /// A named call releases that plugin's events and, with clearLists, its services, instance,
        /// assembly entry and loaders. A null or empty name empties Actions and Filters, and with
        /// clearLists it disposes everything and turns monitoring off.
        /// </summary>
        protected virtual void ClearPlugins(string pluginName, bool clearLists)
        {
            var plugins = GetPlugins(pluginName);
            // A snapshot is taken so loaders can be removed from _pluginLoaders while the loop
            // below runs.
            var loaders = _pluginLoaders.ToList();

            Logger.LogDebug("ClearPlugins para {pluginName}", pluginName);

            if (!string.IsNullOrEmpty(pluginName))
            {
                // Only loaders created for this plugin name are disposed. Loaders of other plugins
                // stay loaded.
                loaders = loaders.Where(x => x.PluginName == pluginName).ToList();
                Logger.LogDebug("Hay {loaders} loaders y {plugins} plugins para eliminar", loaders.Count, plugins.Count);
                foreach (var plugin in plugins)
                    OnClearPlugin(plugin);
            }
            else
            {
                Actions.Clear();
                Filters.Clear();
            }
            if (clearLists)
            {
                foreach (var plugin in plugins)
                {
                    Logger.LogInformation("RemoveServices para plugin {PluginName}", plugin.PluginName);
                    // Services are removed from the shared collection before the plugin is
                    // disposed.
                    plugin.RemoveServices(KernelApp.ServiceCollection);
                    if (!string.IsNullOrEmpty(pluginName))
                    {
                        Logger.LogInformation("Removiendo el plugin {PluginName} de la lista de plugins", plugin.PluginName);
                        Plugins.Remove(plugin);
                        // Matched by the plugin type's assembly: one loaded in memory has no Location.
                        var assembly = Assemblies.FirstOrDefault(x => x == plugin.Type.Assembly);
                        if (assembly != null)
                        {
                            Logger.LogInformation($"Remove del Assembly del plugin");
                            Assemblies.Remove(assembly);
                        }
                        Logger.LogInformation($"Haciendo Dispose del plugin");
                        plugin.Dispose();
                    }
                }

                //Limpiar lista de loaders
                foreach (var loader in loaders)
                {
                    Logger.LogInformation("Removiendo el plugin {PluginName}, path {PluginPath}", loader.PluginName, loader.PluginPath);
                    // The loader is disposed before it leaves the set, so no loader is dropped
                    // from the set without being disposed.
                    loader.PluginLoader.Dispose();
                    _pluginLoaders.Remove(loader);
                }
                if (string.IsNullOrEmpty(pluginName))
                {
                    // Each plugin stops notifying this manager and is disposed, as a named one is.
                    foreach (var plugin in plugins)
                    {
                        plugin.NotifyUninstalled -= OnClearPlugin;
                        plugin.NotifyChanged -= OnPluginChanged;
                        plugin.Dispose();
                    }
                    Plugins.Clear();
                    Assemblies.Clear();
                    // Monitoring stays off after a full clear until InstallPlugin turns it back
                    // on.
                    MonitoringEnabled = false;
                    _pluginLoaders.Clear();
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// When the first parameter is a LoginToken, its Guid is returned and the token is removed
        /// from the list. For example, [token, x] returns token.Guid and leaves [x]. Any other
        /// first value, or an empty list, returns null and leaves the list unchanged.
        /// </summary>
        private string GetTokenGuid(List<object> parameters)
        {
            string tokenGuid = null;
            if (parameters?.Count > 0)
            {
                var token = parameters[0] as LoginToken;
                if (token != null)
                {
                    tokenGuid = token.Guid;
                    Logger.LogDebug("Guardando tokenGuid={tokenGuid}", tokenGuid);
                    parameters.RemoveAt(0);
                }
            }
            return tokenGuid;
        }
        /// <summary>
        /// Returns a copy taken under the lock. Names match PluginName exactly, and a null or empty
        /// name returns every plugin.
        /// </summary>
        private List<IPluginModule> GetPlugins(string? pluginName)
        {
            lock (Plugins)
            {
                var plugins = Plugins.ToList();
                if (!string.IsNullOrEmpty(pluginName))
                {
                    plugins = Plugins.Where(x => x.PluginName == pluginName).ToList();
                }
                return plugins;
            }
        }

        /// <summary>
        /// When building loaders fails, the error is logged and nothing is loaded. Modules are
        /// instantiated before extensions, so an extension's module is already in Plugins when the
        /// extension gets its Install.
        /// </summary>
        private void LoadPlugins(string? pluginName)
        {
            HashSet<PluginLoaderEx> loaders;
            try
            {
                loaders = GetPluginLoaders(pluginName);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error in LoadPlugins");
                return;
            }
            Logger.LogInformation("Hay {Count} plugins para instalar. Plugins: {plugins}", loaders.Count, loaders.Select(x => x.PluginName));
            CreatePluginsInstances(pluginName, loaders, false);
            CreatePluginsInstances(pluginName, loaders, true);


            // Only plugins with the requested name get ConfigureServices, or every plugin for a
            // full load, after all instances exist.
            var plugins = GetPlugins(pluginName);
            Logger.LogInformation("Hay {count} plugins instalados", plugins.Count);
            foreach (var plugin in plugins)
            {
                Logger.LogInformation("Configurando servicios del plugin {PluginName}", plugin.PluginName);
                plugin.ConfigureServices(KernelApp.ServiceCollection);
            }
        }

        private void CreatePluginsInstances(string? pluginName, IEnumerable<PluginLoaderEx> loaders, bool isExtension)
        {
            var plugins = loaders.Where(x => x.IsExtension == isExtension).ToList();
            if (plugins.Count > 0)
            {
                Logger.LogInformation("Creando instancias de plugins tipo {Tipo}...", isExtension ? "extensión" : "módulo");
                plugins.ForEach(loader => CreatePluginInstance(loader, pluginName));
            }
        }

        /// <summary>
        /// Returns false only when the assembly's types could not be read. The plugin name narrows
        /// the types to the one whose FullName equals it.
        /// </summary>
        private bool CreatePluginInstance(PluginLoaderEx loader, string? pluginName)
        {
            var types = GetPluginTypes(loader, out var assembly, pluginName);
            if (types == null)
            {
                Logger.LogError("No se pudo cargar el plugin {loader}", loader.PluginLoader.GetType());
                return false;
            }

            Logger.LogDebug("Los tipos encontrados son: {types}", types.Select(x => x.FullName));
            types.ForEach(pluginType => CreatePluginTypeInstance(loader, pluginType, assembly));
            // A loader that gave no new plugin (its types were already loaded) is not kept, so it
            // is released here.
            if (!_pluginLoaders.Contains(loader))
                loader.PluginLoader.Dispose();
            return true;
        }

        /// <summary>
        /// A type already loaded, matched by FullName, is skipped and counts as success. The type
        /// needs a constructor that takes the kernel API and the plugin path; when creation throws,
        /// it is logged and false is returned.
        /// </summary>
        private bool CreatePluginTypeInstance(PluginLoaderEx loader, Type pluginType, Assembly assembly)
        {
            try
            {
                if (Plugins.Any(x => x.Type.FullName == pluginType.FullName))
                {
                    Logger.LogInformation("El plugin {pluginType} ya existe", pluginType.FullName);
                    return true;
                }

                // For a web API host, the loader is added to the MVC builder so the plugin's
                // controllers can be found.
                var kernelApi = KernelApp as IKernelWebAPI;
                if (kernelApi != null)
                    if (kernelApi.MvcBuilder != null)
                        kernelApi.MvcBuilder.AddPluginLoader(loader.PluginLoader);

                Logger.LogInformation("Cargando el plugin {pluginType}...", pluginType.FullName);
                var newPlugin = Activator.CreateInstance(pluginType, KernelApp.KernelAPI, loader.PluginPath) as IPluginModule;
                Logger.LogInformation("El plugin {pluginType} se cargó exitosamente", pluginType.FullName);
                if (newPlugin != null)
                {
                    lock (Plugins)
                    {
                        // Subscribing here lets an uninstalling plugin clear its own events and a
                        // changed plugin save the list. The full ClearPlugins path unsubscribes
                        // these handlers again.
                        newPlugin.NotifyUninstalled += OnClearPlugin;
                        newPlugin.NotifyChanged += OnPluginChanged;
                        Plugins.Add(newPlugin);
                        // Adding the loader here is what keeps it alive. Loaders that are never
                        // added are disposed by CreatePluginInstance.
                        _pluginLoaders.Add(loader);
                        if (!Assemblies.Any(x => x.FullName == assembly.FullName))
                            Assemblies.Add(assembly);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger?.LogWarning(ex, "No se pudo cargar el plugin {pluginType}", pluginType);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called by a named ClearPlugins and by the plugin's NotifyUninstalled. Each of the
        /// plugin's actions and filters is taken out of the registry. After that, every dependency
        /// listed in its configuration entry is fully cleared.
        /// </summary>
        private void OnClearPlugin(IPluginModule plugin)
        {
            var pluginName = plugin.PluginName;
            Logger.LogInformation("OnClearPlugin para plugin {pluginName}", pluginName);

            // These key matches are only used for the debug count. The removal itself goes through
            // ClearEvent for each of the plugin's own events.
            var list = Actions.Where(x => x.Key == plugin.PluginName);
            Logger.LogDebug("El plugin {PluginName} tiene {Actions} acciones y hay {count} en la lista", plugin.PluginName, plugin.Actions.Count, list.Count());
            plugin.Actions.ToList().ForEach(action =>
            {
                ClearEvent(plugin, Actions, action);
            });
            var filterList = Filters.Where(x => x.Key == plugin.PluginName);
            Logger.LogDebug("El plugin {PluginName} tiene {Filters} filtros y hay {count} en la lista", plugin.PluginName, plugin.Filters.Count, filterList.Count());
            plugin.Filters.ToList().ForEach(filter =>
            {
                ClearEvent(plugin, Filters, filter);
            });
            var config = PluginConfigurationList.FirstOrDefault(x => x.PluginName == pluginName);
            if (config != null && config.Dependencies.Count > 0)
            {
                Logger.LogDebug("Eliminando {count} dependencias", config.Dependencies.Count);
                config.Dependencies.ForEach(k =>
                {
                    // Each dependency is cleared with clearLists true, so its instance, services
                    // and loaders are released as well, not only its events.
                    ClearPlugins(k, true);
                });
            }
        }

        /// <summary>
        /// Raised by a plugin through NotifyChanged. The list is saved so Plugins.json reflects the
        /// change.
        /// </summary>
        private void OnPluginChanged(IPluginModule plugin)
        {
            var pluginName = plugin.PluginName;
            Logger.LogInformation("OnPluginChanged para plugin {pluginName}", pluginName);
            SavePluginsList();
        }

        /// <summary>
        /// Refreshes each entry's LastWriteTime from its file, serializes the list, and writes
        /// Plugins.json only when the text differs. Entries whose file is missing keep their old
        /// timestamp but are still written.
        /// </summary>
        private void SavePluginsList()
        {
            Logger.LogDebug("SavePluginsList para {Count} items", PluginConfigurationList.Count);
            foreach (var item in PluginConfigurationList)
            {
                Logger.LogDebug("SavePluginsList: Procesando plugin {PluginPath}", item.PluginPath);
                if (!File.Exists(item.PluginPath))
                {
                    Logger.LogError("El archivo del plugin {PluginPath} no existe", item.PluginPath);
                    continue;
                }
                var fi = new FileInfo(item.PluginPath);
                if (fi != null && item.LastWriteTime != fi.LastWriteTime)
                {
                    Logger.LogDebug("Actualizando información para plugin {PluginPath}", item.PluginPath);
                    item.LastWriteTime = fi.LastWriteTime;
                }
            }

            // Serialized through the wrapper type PluginsList, and its Plugins list holds the
            // entries.
            var pluginList = new PluginsList<List<Configuration>>(PluginConfigurationList);
            var newText = JsonSerializer.Serialize(pluginList, KernelHelper.SerializerOptions);
            // The static lock means only one instance writes the file at a time. It also covers
            // the read, so the comparison uses the current contents.
            using var _ = _pluginsConfigFile.EnterScope();
            {
                var oldText = string.Empty;
                if (File.Exists(_pluginsConfig))
                {
                    Logger.LogInformation("Leyendo información del archivo de configuración {fileName}", _pluginsConfig);
                    oldText = File.ReadAllText(_pluginsConfig);
                }

                // An exact text comparison, so output that differs only in formatting still counts
                // as a change and is written.
                if (newText != oldText)
                {
                    // Monitoring is paused so this write does not start OnConfigurationChanged.
                    // The finally block restores the earlier value even when the write throws.
                    var monitoringEnabled = MonitoringEnabled;
                    MonitoringEnabled = false;

                    Logger.LogInformation("Guardando la configuración de los plugins en {pluginsConfig} para {Items} plugins.", _pluginsConfig, pluginList.Plugins.Count);
                    try
                    {
                        System.IO.File.WriteAllText(_pluginsConfig, newText);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, "Error en SavePluginList para {fileName}", _pluginsConfig);
                        throw new KernelException(ex, KernelModules.Core, KernelErrors.PluginsManagerSavePluginsList, _pluginsConfig);
                    }
                    finally
                    {
                        MonitoringEnabled = monitoringEnabled;
                    }
                }
                else
                {
                    Logger.LogDebug("La información de los plugins no ha cambiado");
                }
            }
        }

        /// <summary>
        /// An extension removes only its own subscriber. A module removes every subscriber with the
        /// same full name, which empties that event. An emptied name is dropped, so later AddAction
        /// or AddFilter calls for it warn until it is created again.
        /// </summary>
        private void ClearEvent<TPluginEvent>(IPluginModule plugin, Dictionary<string, HashSet<TPluginEvent>> pluginEvents, TPluginEvent pluginEvent) where TPluginEvent : IEvent
        {
            Logger.LogDebug("ClearEvent para {FullEventName}", pluginEvent.FullEventName);
            if (pluginEvents.TryGetValue(pluginEvent.FullEventName, out HashSet<TPluginEvent>? events))
            {
                lock (events)
                {
                    Logger.LogDebug("Eliminando evento {eventName}. Hay {count} eventos", pluginEvent.FullEventName, events.Count);
                    if (plugin.IsExtension)
                        events.Remove(pluginEvent);
                    else
                        events.RemoveWhere(x => x.FullEventName == pluginEvent.FullEventName);

                    if (events.Count == 0)
                    {
                        Logger.LogDebug("Eliminando todos los eventos para {eventName}", pluginEvent.FullEventName);
                        pluginEvents.Remove(pluginEvent.FullEventName);
                    }
                }
            }
            else
            {
                Logger.LogDebug("No hay eventos asociados a este nombre");
            }
        }

        /// <summary>
        /// Resets the event attributes and skipped entries, unloads earlier contexts, and then
        /// builds one loader per configured entry whose file exists. A full load skips entries that
        /// are not installed, while a named load takes entries of that name even when they are not
        /// installed.
        /// </summary>
        private HashSet<PluginLoaderEx> GetPluginLoaders(string? pluginName)
        {
            var loaders = new HashSet<PluginLoaderEx>();
            PluginEventAttributes.Clear();
            _ignoredPlugins.Clear();

            foreach (var item in _loadedAssemblies)
                item.Unload();
            _loadedAssemblies.Clear();

            if (PluginsConfiguration == null)
            {
                Logger.LogError("La lista de configuración de plugins es inválida");
                return loaders;
            }

            // Plugins get these types from the host, so the plugin and the kernel see the same
            // Type. Without this, a plugin instance would not cast to IPluginModule.
            var sharedTypes = new Type[]
            {
                typeof(IApplicationBuilder),
                typeof(IServiceCollection),
                typeof(IConfiguration),
                typeof(API.Services),
                typeof(IWebHostEnvironment),
                typeof(IExtendableJsonModel),
                typeof(Newtonsoft.Json.Linq.JToken),
                typeof(IPluginModule),
                typeof(IPluginExtension)
            };
            sharedTypes = sharedTypes.UnionTypes(KernelApp.GetSharedTypesToInclude());

            // Entries are made distinct by path for a full load. A named load instead takes every
            // entry with that name from the full list.
            var pluginConfigurations = PluginConfigurationList.DistinctBy(x => x.PluginPath).ToList();
            if (!string.IsNullOrEmpty(pluginName) && pluginConfigurations.Count > 0)
            {
                pluginConfigurations = PluginConfigurationList.Where(x => x.PluginName == pluginName).ToList();
                Logger.LogDebug("GetPluginLoaders para {pluginName} tiene los plugins {plugins}", pluginName, pluginConfigurations.Select(x => x.PluginName));
            }

            // https://github.com/natemcmaster/DotNetCorePlugins
            pluginConfigurations.ForEach(pluginConfiguration =>
            {
                Logger.LogDebug("Procesando información para el plugin {plugin}; path={file}", pluginName, pluginConfiguration.PluginPath);
                if (File.Exists(pluginConfiguration.PluginPath))
                {
                    if (!pluginConfiguration.IsInstalled && string.IsNullOrEmpty(pluginName))
                    {
                        Logger.LogDebug("Ignorando el plugin {PluginName} porque no está instalado", pluginConfiguration.PluginName);
                        _ignoredPlugins.Add(new PluginLoaderEx(null, pluginConfiguration.PluginName, pluginConfiguration.PluginPath, pluginConfiguration.IsExtension));
                        return;
                    }

                    foreach (var attribute in pluginConfiguration.PluginEventAttributes)
                    {
                        var at = new EventAttributeEx(attribute.FullEventName, attribute.EventType, attribute.Priority)
                        {
                            PluginPath = pluginConfiguration.PluginPath
                        };
                        PluginEventAttributes.Add(at);
                    }

                    // The loader is created before the try block, so an error from it or from the
                    // application part steps below leaves GetPluginLoaders. LoadPlugins then logs
                    // it and loads nothing.
                    var pluginLoader = CreatePluginLoader(sharedTypes, pluginConfiguration.PluginPath);
                    Logger.LogDebug("Creando PluginLoader para {path}", pluginConfiguration.PluginPath);
                    var assembly = pluginLoader.LoadDefaultAssembly();

                    // Each plugin assembly is added once, by name, as a compiled Razor application
                    // part. Signaling the change provider lets MVC rebuild its action descriptors
                    // and pick up the new controllers.
                    var appPartManager = KernelApp.ApplicationServices.GetRequiredService<ApplicationPartManager>();
                    CompiledRazorAssemblyPart part = new(assembly);
                    if (!appPartManager.ApplicationParts.Any(p => p.Name == part.Name))
                    {
                        appPartManager.ApplicationParts.Add(part);
                        DynamicActionDescriptorChangeProvider.Instance.HasChanged();
                    }

                    try
                    {
                        Logger.LogDebug("Creando PluginLoaderEx para {PluginName}", pluginConfiguration.PluginName);
                        var loader = new PluginLoaderEx(pluginLoader, pluginConfiguration.PluginName, pluginConfiguration.PluginPath, pluginConfiguration.IsExtension);
                        Logger.LogDebug("Se creó PluginLoaderEx para {PluginName}", pluginConfiguration.PluginName);
                        loaders.Add(loader);
                        Logger.LogDebug("Se agregó PluginLoaderEx para {PluginName}", pluginConfiguration.PluginName);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, "Error al crear PluginLoaderEx para {PluginName}", pluginConfiguration.PluginName);
                    }
                }
                else
                {
                    Logger.LogError("Ignorando el plugin {PluginPath} porque no existe", pluginConfiguration.PluginPath);
                    return;
                }
            });
            return loaders;
        }

        /// <summary>
        /// Every loader is created unloadable, loads in memory and has hot reload on. Web API and
        /// web app hosts also prefer shared types, so the host's copies of common assemblies are
        /// used.
        /// </summary>
        private PluginLoader CreatePluginLoader(Type[] sharedTypes, string assemblyFile)
        {
            // A relative path in Plugins.json is taken from the current directory, as File.Exists
            // takes it; the loader wants it absolute.
            return PluginLoader.CreateFromAssemblyFile(Path.GetFullPath(assemblyFile),
            isUnloadable: true,
            sharedTypes: sharedTypes,
            configure: config =>
            {
                if (KernelApp is IKernelWebAPI || KernelApp is IKernelWebApp)
                    config.PreferSharedTypes = true;
                config.IsUnloadable = true;
                config.LoadInMemory = true;
                config.EnableHotReload = true;
            });
        }

        /// <summary>
        /// Permite ser llamado desde dos puntos (desde que se inicializa el servicio y cuando cambia la lista de plugins)
        /// </summary>
        private void LoadPluginConfigurationList()
        {
            // A missing section gives an empty list. Duplicates are removed by
            // ConfigurationComparer, and false sorts before true, so modules come before
            // extensions, then entries are sorted by name.
            PluginConfigurationList = PluginsConfiguration.GetSection("Plugins")?.Get<List<Configuration>>()?.Distinct(new ConfigurationComparer()).OrderBy(x => x.IsExtension).ThenBy(x => x.PluginName).ToList() ?? new List<Configuration>();

            Logger.LogInformation("Hay {Count} plugins en la lista de configuración", PluginConfigurationList.Count);
            PluginConfigurationList.ForEach(item =>
            {
                Logger.LogInformation("\tName:{PluginName}; IsExtension:{IsExtension}", item.PluginName, item.IsExtension);
            });
        }

        /// <summary>
        /// Se dispara desde un watcher, cuando se cambia el archivo Plugins.json
        /// </summary>
        private void OnConfigurationChanged()
        {
            // Runs after every change the monitor reports that is not paused, and reinstalls all
            // plugins from the file.
            Logger.LogInformation("OnConfigurationChanged Start; Plugins={Count}", PluginConfigurationList.Count);

            // The list is re-read from the changed file first, so the reinstall follows it.
            LoadPluginConfigurationList();

            ProcessCommand(Command.Install, null);
            Logger.LogInformation("OnConfigurationChanged End; Plugins={Count}", PluginConfigurationList.Count);
        }

        /// <summary>
        /// Takes the manifest file path, copies the plugin's folder into the plugins directory,
        /// updates or adds its configuration entry and writes the manifest beside the copy. It
        /// throws FileNotFoundException for a missing manifest, and returns false when the target
        /// already exists with overwriting off or when the copy fails.
        /// </summary>
        private bool GetManifestAndInstall(string manifestFileName, Manifest manifest, out string pluginName)
        {
            Logger.LogInformation("GetManifestAndInstall for {path}", manifestFileName);
            pluginName = null;
            
            if (!File.Exists(manifestFileName))
                throw new FileNotFoundException("No se encuentra el archivo de manifiesto.", manifestFileName);

            if (manifest == null)
            {
                // A manifest passed by the caller is used as given. Only when none is passed is
                // the file deserialized, with default options.
                manifest = JsonSerializer.Deserialize<Manifest>(File.ReadAllText(manifestFileName), (JsonSerializerOptions)null);
            }

            //Buscar el path de los datos
            var pluginSourcePath = Path.GetDirectoryName(manifestFileName);
            var directoryName = Path.GetFileName(pluginSourcePath);
            // A manifest inside a Properties folder takes its parent as the source. The parent's
            // bin/Release build folder is used instead when that folder exists.
            if (directoryName == "Properties")
            {
                pluginSourcePath = Path.GetDirectoryName(pluginSourcePath);
                var pathAux = Path.Combine(pluginSourcePath, "bin", "Release", "net10.0");

                Logger.LogDebug("Verificando path de {pluginSourcePath} a {pathAux}", pluginSourcePath, pathAux);
                if (Directory.Exists(pathAux))
                {
                    Logger.LogDebug("Cambiando path de {pluginSourcePath} a {pathAux}", pluginSourcePath, pathAux);
                    pluginSourcePath = pathAux;
                }
            }

            // PluginsPath from the global configuration wins. Otherwise a Plugins folder under the
            // current directory is used.
            var pluginsPath = GlobalConfiguration.GetValue<string>("PluginsPath", "");
            if (string.IsNullOrEmpty(pluginsPath))
                pluginsPath = Path.Combine(Directory.GetCurrentDirectory(), "Plugins");

            // For example, an extension with PluginModuleName "Shop.Core" and PluginName
            // "Shop.Orders.Audit" goes to Plugins/Shop/Extensions/Shop.Orders. A module named
            // "Shop.Orders" goes to Plugins/Shop.
            if (manifest.IsExtension)
                pluginsPath = Path.Combine(pluginsPath, GetPluginModuleName(manifest.PluginModuleName), "Extensions");

            pluginsPath= Path.Combine(pluginsPath, GetPluginModuleName(manifest.PluginName));
            // Overwriting defaults to true. Only an explicit false stops an install into an
            // existing folder.
            var overWrite = GlobalConfiguration.GetValue<bool>("OverWriteFiles", true);
            if (!overWrite && Directory.Exists(pluginsPath))
            {
                Logger.LogWarning("El plugin con manifiesto {pluginDestPath} ya está instalado", pluginsPath);
                return false;
            }

            var copy = true;
            // When the plugin already sits in its target folder, nothing is copied and the deps
            // file cleanup is skipped.
            if (pluginSourcePath == pluginsPath)
            {
                Logger.LogInformation("El directorio de origen es el mismo del de destino");
                copy = false;
            }
            Logger.LogInformation("Copiando los archivos de {pluginSourcePath} a {pluginDestPath}", pluginSourcePath, pluginsPath);
            if (!copy || KernelHelper.CopyDirectory(pluginSourcePath, pluginsPath, true))
            {
                if (copy) {
                    // Every deps.json file under the copied folder, in subfolders too, is deleted
                    // after the copy.
                    var depsFiles = Directory.GetFiles(pluginsPath, "*.deps.json", SearchOption.AllDirectories);
                    foreach (var file in depsFiles)
                    {
                        Logger.LogInformation("Eliminando el archivo {file}", file);
                        File.Delete(file);
                    }
                }

                pluginName = manifest.PluginName;
                lock (PluginConfigurationList)
                {
                    // The manifest's PluginPath is rebased onto the target folder, keeping only
                    // its file name. The entry with the same PluginName is replaced in place, or a
                    // new one is added.
                    manifest.PluginPath = Path.Combine(pluginsPath, Path.GetFileName(manifest.PluginPath));
                    var item = new Configuration(manifest);
                    var oldItem = PluginConfigurationList.FirstOrDefault(x=>x.PluginName == manifest.PluginName);
                    if (oldItem != null)
                    {
                        var index = PluginConfigurationList.IndexOf(oldItem);
                        PluginConfigurationList[index] = item;
                    }
                    else
                    {
                        PluginConfigurationList.Add(item);
                    }
                }

                // The updated manifest is written to the target's Properties folder under the
                // original file name. The folder is created first when it does not exist.
                manifestFileName = Path.Combine(pluginsPath, "Properties", Path.GetFileName(manifestFileName));
                var manifestJson = JsonSerializer.Serialize(manifest, KernelHelper.SerializerOptions);
                Logger.LogInformation("Guardando la información del manifiesto en {file}", manifestFileName);
                if (!Directory.Exists(Path.GetDirectoryName(manifestFileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(manifestFileName));
                lock (manifestFileName)
                    System.IO.File.WriteAllText(manifestFileName, manifestJson);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops the last dot-separated part of the name. For example, "A.B.C" gives "A.B", and a
        /// name without a dot is returned unchanged.
        /// </summary>
        private static string GetPluginModuleName(string pluginName)
        {
            int lastDotIndex = pluginName.LastIndexOf('.');
            return lastDotIndex >= 0 ? pluginName.Substring(0, lastDotIndex) : pluginName;
        }

        /// <summary>
        /// Returns the concrete IPluginModule types in the loader's default assembly, narrowed to
        /// the one whose FullName equals the plugin name when a name is given. Any failure other
        /// than partly loaded types returns null.
        /// </summary>
        private List<Type> GetPluginTypes(PluginLoaderEx loader, out Assembly assembly, string? pluginName)
        {
            assembly = null;
            try
            {
                assembly = loader.PluginLoader.LoadDefaultAssembly();
                IEnumerable<Type> types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    foreach (var loaderException in ex.LoaderExceptions)
                    {
                        if (loaderException != null)
                        {
                            Logger.LogError(loaderException, "No se pudo cargar un tipo del assembly '{pluginPath}'", loader.PluginPath);
                        }
                    }
                    // When some types fail to load, the types that did load are still used, so one
                    // broken type does not block the rest of the plugin.
                    types = ex.Types.Where(t => t != null);
                    Logger.LogWarning("Se cargaron parcialmente los tipos del assembly '{pluginPath}'. Tipos disponibles: {count}", loader.PluginPath, types.Count());
                }
                if (string.IsNullOrEmpty(pluginName))
                {
                    types = types.Where(t => typeof(IPluginModule).IsAssignableFrom(t) && !t.IsAbstract);
                }
                else
                {
                    types = types.Where(t => typeof(IPluginModule).IsAssignableFrom(t) && !t.IsAbstract && t.FullName == pluginName);
                }
                return types.ToList();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error cargando el plugin '{pluginPath}'; nombre={pluginName}", loader.PluginPath, pluginName);
                return null;
            }
        }

        /// <summary>
        /// Release runs only once, even when Dispose is called again. The extra collections let the
        /// unloadable load contexts released by ReleaseResources be collected.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Logger.LogInformation("In PluginsManager.Dispose; disposing={disposing}; _disposed={disposed}", disposing, _disposed);

            if (!_disposed)
            {
                _disposed = true;

                ReleaseResources();
                if (disposing)
                {
                    // The two collections around the wait for finalizers are the usual sequence
                    // for letting released load contexts actually unload.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because all release work has already run in
            // Dispose(true).
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
