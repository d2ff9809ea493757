/*
 * Drives plugin installation and removal by sending Install, Uninstall, Activate and Deactivate
 * commands to a PluginsManager. Install reads manifests in parallel and, on request, first
 * uninstalls configured plugins with the same names, extensions before modules. It then installs
 * modules before extensions. Every step appends a message to a shared ConcurrentQueue, which is
 * returned as the result list. The file also holds a test helper that logs in to the kernel web
 * API once per process and issues authenticated GET requests.
 */
using Kernel.Core;
using Kernel.Core.Security;
using Kernel.ErrorHandler;
using Kernel.Helpers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using RestSharp;
using System.Collections.Concurrent;
using System.Text.Json;
using NEStopwatch = Kernel.Helpers.Helpers.NEStopwatch;

namespace Kernel.Plugins
{
    public class Services
    {
        private readonly PluginsManager _pluginsManager;
        private readonly ILogger<Services> _logger;
        public Services(PluginsManager pluginsManager, ILogger<Services> logger)
        {
            (_pluginsManager, _logger) = (pluginsManager, logger);
        }
        /// <summary>
        /// Returns null when the list file is absent. A file whose content deserializes to null
        /// yields an empty list, which still goes through Install. For each listed plugin, the
        /// manifest is looked up in a Properties folder beside the plugin path. For example,
        /// PluginPath "C:\p\A\A.dll" with PluginName "A" gives "C:\p\A\Properties\A.Manifest.json".
        /// Plugins without that file are skipped without any message.
        /// </summary>
        public List<string> InstallPlugins(string pluginsPath, bool deleteExistingPlugins = false)
        {
            if (File.Exists(pluginsPath))
            {
                var pluginsList = JsonSerializer.Deserialize<PluginsList<List<Configuration>>>(File.ReadAllText(pluginsPath))?.Plugins ?? [];
                var manifestInstalls = new List<ManifestInstall>();
                foreach (var plugin in pluginsList)
                {
                    var manifestFile = Path.Combine(Path.GetDirectoryName(plugin.PluginPath), "Properties", plugin.PluginName + ".Manifest.json");
                    if (File.Exists(manifestFile))
                    {
                        manifestInstalls.Add(new(manifestFile, plugin.PluginModuleName));
                    }
                }
                return Install(manifestInstalls, deleteExistingPlugins);
            }
            return null;
        }
        /// <summary>
        /// Convenience overload that wraps a single manifest and its module name in a one-element
        /// list.
        /// </summary>
        public List<string> Install(string manifestFile, string pluginModuleName, bool deleteExistingPlugins = false)
        {
            return Install([new(manifestFile, pluginModuleName)], deleteExistingPlugins);
        }
        public List<string> Install(List<ManifestInstall> manifestInstalls, bool deleteExistingPlugins = false)
        {

            _logger.LogInformation("Instalando {count} manifiestos. Archivos: {manifests}", manifestInstalls.Count, manifestInstalls);
            var manifests = new ConcurrentQueue<ManifestEx>();
            var results = new ConcurrentQueue<string>();

            // Duplicates are removed using ManifestInstall's own equality before any parallel work
            // starts.
            manifestInstalls = manifestInstalls.Distinct().ToList();
            // Manifests are read concurrently, so the queues are filled in nondeterministic order.
            // ConcurrentQueue makes those enqueues safe across threads.
            Parallel.ForEach(manifestInstalls, (manifestInstall) =>
            {
                var manifestFile = manifestInstall.ManifestFile;
                // The file must exist, and its name must contain ".Manifest.json" in any letter
                // case. Anything else produces only an error message and is never installed.
                if (File.Exists(manifestFile) && manifestFile.Contains(".Manifest.json", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        var watch = NEStopwatch.StartNew();
                        _logger.LogInformation("Verificando manifiesto {manifestFile}", manifestFile);

                        // If the JSON deserializes to null, reading IsExtension throws and control
                        // reaches the same catch as a parse error.
                        var manifest = JsonSerializer.Deserialize<Manifest>(File.ReadAllText(manifestFile));
                        // Only extensions are rebound to the caller's module name, and only when
                        // that name is non-empty and different. Modules keep the name from their
                        // manifest.
                        if (manifest.IsExtension && !String.IsNullOrEmpty(manifestInstall.PluginModuleName) && manifest.PluginModuleName != manifestInstall.PluginModuleName)
                        {
                            _logger.LogInformation("Cambiando PluginModuleName de {PluginModuleName} a {NewPluginModuleName}", manifest.PluginModuleName, manifestInstall.PluginModuleName);
                            manifest.PluginModuleName = manifestInstall.PluginModuleName;
                        }
                        manifests.Enqueue(new(manifestFile, manifest));
                        var msg = $"Verificación de manifiesto {manifestFile} {watch}";
                        _logger.LogInformation("{msg}", msg);
                        results.Enqueue(msg);
                    }
                    catch (Exception ex)
                    {
                        var msg = "Error leyendo la información del archivo " + manifestFile;
                        _logger.LogError(ex, "{msg}", msg);
                        results.Enqueue(msg);
                    }
                }
                else
                {
                    var errorMessage = "El archivo " + manifestFile + " no existe o es inválido";
                    _logger.LogError("{errorMessage}", errorMessage);
                    results.Enqueue(errorMessage);
                }
            });
            // This runs even when deleteExistingPlugins is false. In that case it only logs which
            // configured plugins match the manifest names.
            BuildListAndUninstallPlugins(manifests.Select(x => x.Manifest.PluginName), results, deleteExistingPlugins);

            //Toda extensión esta ligada a un solo módulo, primero instalamos los módulos extension = false
            var items = manifests.Where(x => !x.Manifest.IsExtension).ToList();
            _logger.LogInformation("Iniciando fase de instalación para {count} módulos", items?.Count);
            // An empty phase still adds a "nothing to install" message, so both phases always
            // contribute at least one result line.
            InstallPlugins(items, results, false);

            //Se instalan las extensiones extension = true
            items = manifests.Where(x => x.Manifest.IsExtension).ToList();
            _logger.LogInformation("Iniciando fase de instalación para {count} extensiones", items?.Count);
            InstallPlugins(items, results, true);

            _logger.LogInformation("Fin proceso de instalación");
            // Returns a snapshot in enqueue order, which mixes the messages from the parallel
            // stages.
            return results.ToList();
        }
        public List<string> Uninstall(string pluginName)
        {
            return Uninstall([pluginName]);
        }
        /// <summary>
        /// Uninstall always deletes. Names that match no configured plugin are dropped silently by
        /// the join, so they produce no result line.
        /// </summary>
        public List<string> Uninstall(List<string> pluginNames)
        {
            pluginNames = pluginNames.Distinct().ToList();
            _logger.LogInformation("Desinstalando {count} plugins. Archivos: {pluginNames}", pluginNames.Count, pluginNames);

            var results = new ConcurrentQueue<string>();
            BuildListAndUninstallPlugins(pluginNames, results, true);
            return results.ToList();
        }

        /// <summary>
        /// Activate and Deactivate pass the command straight through and return whatever
        /// ProcessCommand reports.
        /// </summary>
        public bool Activate(string pluginName)
        {
            return _pluginsManager.ProcessCommand(Events.Command.Activate, pluginName);
        }


        public bool Deactivate(string pluginName)
        {
            return _pluginsManager.ProcessCommand(Events.Command.Deactivate, pluginName);
        }

        /// <summary>
        /// Inner-joins the configured plugins with the requested names and orders them by name. The
        /// join yields one row per match, so a name given twice yields its plugin twice. The query
        /// is deferred and re-evaluated by each Count and Where below.
        /// </summary>
        private void BuildListAndUninstallPlugins(IEnumerable<string> pluginNames, ConcurrentQueue<string> results, bool deleteExistingPlugins)
        {
            _logger.LogInformation("BuildListAndUninstallPlugins {count} plugins. Archivos: {pluginNames}", pluginNames.Count(), pluginNames);
            var allPlugins = _pluginsManager.PluginConfigurationList.Join(pluginNames,
                plugin => plugin.PluginName,
                pluginName => pluginName,
                (plugin, pluginName) => new { plugin, pluginName }).OrderBy(k => k.plugin.PluginName).Select(k => k.plugin);
            _logger.LogInformation("BuildListAndUninstallPlugins {count} plugins. Archivos: {pluginNames}", allPlugins.Count(), allPlugins);
            if (deleteExistingPlugins)
            {
                //Primero se elimina la extensión
                var items = allPlugins.Where(x => x.IsExtension).Select(x => x.PluginName).ToList();
                _logger.LogInformation("Iniciando fase de desinstalación para {count} extensiones", items.Count);
                UninstallPlugins(items, results, true);
                //Luego se elimina el módulo
                items = allPlugins.Where(x => !x.IsExtension).Select(x => x.PluginName).ToList();
                _logger.LogInformation("Iniciando fase de desinstalación para {count} módulos", items.Count);
                UninstallPlugins(items, results, false);

                _logger.LogInformation("Fin proceso de desinstalación.");
            }
        }
        private void InstallPlugins(List<ManifestEx> manifests, ConcurrentQueue<string> results, bool areExtensions)
        {
            var pluginType = "tipo " + (areExtensions ? "extensión" : "módulo");
            if (manifests == null || manifests.Count == 0)
            {
                var msg = "No hay plugins " + pluginType + " para instalar";
                results.Enqueue(msg);
                _logger.LogInformation("{msg}", msg);
                return;
            }
            // Manifests are grouped by directory. The groups run in parallel, while the manifests
            // inside each group install one after another. Sorting the keys only sets the order in
            // which groups are handed out, not the order in which they finish.
            Parallel.ForEach(
                manifests.GroupBy(x => Path.GetDirectoryName(x.ManifestFileName)).OrderBy(x => x.Key), (manifestsAux) =>
            {
                _logger.LogInformation("Procesando grupo {manifest} con {count} plugins. Archivos: {files}", manifestsAux.Key, manifestsAux.Count(), manifestsAux.Select(x => x.ManifestFileName));
                manifestsAux.ToList().ForEach(manifest =>
                {
                    var watch = NEStopwatch.StartNew();
                    _logger.LogInformation("Instalando manifiesto {ManifestFileName}", manifest.ManifestFileName);
                    // The deserialized manifest, including any rebound module name, travels as the
                    // command's extra argument. The command's bool result becomes Ok or a failure
                    // in the report.
                    var isOk = _pluginsManager.ProcessCommand(Events.Command.Install, manifest.ManifestFileName, [manifest.Manifest]);
                    ReportProgress("InstallPlugin para " + manifest.Manifest.PluginName + " de " + pluginType, watch, isOk, results);
                });
            });
        }
        private void UninstallPlugins(List<string> pluginNames, ConcurrentQueue<string> results, bool areExtensions)
        {
            var pluginType = "tipo " + (areExtensions ? "extensión" : "módulo");

            if (pluginNames == null || pluginNames.Count == 0)
            {
                var msg = "No hay plugins " + pluginType + " para desinstalar";
                results.Enqueue(msg);
                _logger.LogInformation("{msg}", msg);
                return;
            }
            // Unlike installation, uninstallation processes the plugins sequentially in list
            // order.
            pluginNames.ForEach(pluginName =>
            {
                _logger.LogInformation("Desinstalando plugin {PluginName} de {pluginType}", pluginName, pluginType);
                var watch = NEStopwatch.StartNew();
                var isOk = _pluginsManager.ProcessCommand(Events.Command.Uninstall, pluginName);
                ReportProgress("UninstallPlugin para " + pluginName + " de " + pluginType, watch, isOk, results);
            });
        }
        /// <summary>
        /// Appends the elapsed time from the stopwatch and the outcome to the caller's message. It
        /// then logs the result and enqueues it.
        /// </summary>
        private void ReportProgress(string msg, NEStopwatch watch, bool result, ConcurrentQueue<string> results)
        {
            msg = $"{msg} tomó {watch}. Resultado: {(result ? "Ok" : "Falló")}";
            _logger.LogInformation("{msg}", msg);
            results.Enqueue(msg);
        }
    }
    /// <summary>
    /// A name and value pair. The value is converted with ToString before it becomes a header or a
    /// request parameter.
    /// </summary>
    public record SpecflowTestsParam(string Name, object Value);
    public class SpecflowTests
    {
        /// <summary>
        /// Set only after a successful login. It acts as a per-process flag, so later instances
        /// reuse the static host and token.
        /// </summary>
        static IConfiguration _configuration;
        public static string KernelWebAPIHost { get; set; }
        public static string LoginToken { get; set; }
        public SpecflowTests()
        {
            // The static configuration doubles as a "logged in" flag, set once the login has
            // completed. Until then each instance reads appsettings.json and posts the login.
            // Later instances reuse KernelWebAPIHost and LoginToken.
            if (_configuration == null)
            {
                var configuration = new ConfigurationBuilder()
                  .SetBasePath(Directory.GetCurrentDirectory())
                  .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                  .Build();

                LoginModel loginModel = new()
                {
                    UserName = configuration.GetValue<string>("UserName", "admin"),
                    Password = configuration.GetValue<string>("Password", ""),
                    CultureName = "en"
                };

                // The API host comes from ServiceSettings:KernelWebAPIHost and defaults to an
                // empty string.
                KernelWebAPIHost = configuration.GetValue<string>("ServiceSettings:KernelWebAPIHost", "");
                // The constructor blocks on the login. ThrowOnAnyError makes a failed call throw
                // out of Wait, so _configuration stays null and the next instance tries again.
                Task.Run(async () =>
                {
                    var request = new RestRequest("api/Authenticate/login", Method.Post).AddHeader("Content-Type", "application/json").AddJsonBody(loginModel);
                    var options = new RestClientOptions(KernelWebAPIHost)
                    {
                        ThrowOnAnyError = true,
                        Timeout = TimeSpan.FromMilliseconds(-1)
                    };

                    using var restClient = new RestClient(options);
                    var r = await restClient.PostAsync(request);
                    // Newtonsoft parses the login response. The token is null when the content
                    // does not map to a LoginToken with an access token.
                    LoginToken = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginToken>(r.Content)?.AccessToken;
                }).Wait();
                // Assigned last, so only a completed login marks the configuration as loaded.
                _configuration = configuration;
            }
        }

        /// <summary>
        /// Each parameter becomes a request header before the shared GET path runs.
        /// </summary>
        public static T GetRequestWithHeaders<T>(string url, string loginToken, string resource, out System.Net.HttpStatusCode statusCode, params SpecflowTestsParam[] parameters)
        {
            var request = new RestRequest(resource);
            foreach (var param in parameters)
            {
                request.AddHeader(param.Name, param.Value.ToString());
            }
            return RequestExecute<T>(request, url, loginToken, out statusCode);
        }
        /// <summary>
        /// Each parameter is added with RestSharp's default parameter type, which for a GET goes
        /// into the query string.
        /// </summary>
        public static T GetRequestWithParameters<T>(string url, string loginToken, string resource, out System.Net.HttpStatusCode statusCode, params SpecflowTestsParam[] parameters)
        {
            var request = new RestRequest(resource);
            foreach (var param in parameters)
            {
                request.AddParameter(param.Name, param.Value.ToString());
            }
            return RequestExecute<T>(request, url, loginToken, out statusCode);
        }
        private static T RequestExecute<T>(RestRequest request, string url, string loginToken, out System.Net.HttpStatusCode statusCode)
        {
            // This status and default(T) are what the caller gets when no login token is supplied.
            // In that case no request is sent.
            statusCode = System.Net.HttpStatusCode.BadRequest;
            if (!string.IsNullOrEmpty(loginToken))
            {
                // A timeout of -1 ms equals Timeout.InfiniteTimeSpan. Without ThrowOnAnyError,
                // error statuses come back as responses and reach the switch below.
                var options = new RestClientOptions(url)
                {
                    Timeout = TimeSpan.FromMilliseconds(-1)
                };

                request.AddHeader("Authorization", "Bearer " + loginToken);
                RestResponse? response = null;
                Task.Run(async () =>
                {
                    using var restClient = new RestClient(options);
                    response = await restClient.GetAsync(request);
                }).Wait();
                // A missing response is treated as InternalServerError.
                statusCode = response?.StatusCode ?? System.Net.HttpStatusCode.InternalServerError;
                // A 200 response is deserialized with System.Text.Json. A 404 falls through to
                // return default(T). Any other status throws a KernelException that carries the
                // status and the response body.
                switch (statusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        return JsonSerializer.Deserialize<T>(response.Content);
                    case System.Net.HttpStatusCode.NotFound:
                        break;
                    default:
                        throw new KernelException(null, KernelModules.Tests, KernelErrors.SpecflowTestsRequestExecute, statusCode, response.Content);
                }
            }
            return default(T);
        }
    }
}
