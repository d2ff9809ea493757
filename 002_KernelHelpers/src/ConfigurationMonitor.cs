using System.Security.Cryptography;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Kernel.Helpers;

/// <summary>
/// Llama una acción cuando cambia el archivo de una configuración cargada con reloadOnChange.
/// Compara el contenido del archivo para no avisar de cambios que no cambian el texto, ni de los
/// que se hicieron con el monitoreo apagado.
/// </summary>
public class ConfigurationMonitor : IDisposable
{
    private readonly ILogger _logger;
    private readonly string _path;
    private readonly Action _onChange;
    private readonly IDisposable _registration;
    private byte[] _hash;
    private bool _monitoringEnabled;

    public ConfigurationMonitor(ILogger logger, string path, IConfiguration configuration, Action onChange)
    {
        _logger = logger;
        _path = path;
        _onChange = onChange;
        MonitoringEnabled = true;
        _registration = ChangeToken.OnChange(((IConfigurationRoot)configuration).GetReloadToken, OnReload);
    }

    /// <summary>
    /// Al encenderlo se toma el contenido actual del archivo como el ya conocido.
    /// </summary>
    public bool MonitoringEnabled
    {
        get => _monitoringEnabled;
        set
        {
            lock (this)
            {
                if (value)
                    _hash = GetHash();
                _monitoringEnabled = value;
            }
        }
    }

    private void OnReload()
    {
        lock (this)
        {
            if (!_monitoringEnabled)
                return;
            var hash = GetHash();
            if (hash.AsSpan().SequenceEqual(_hash))
                return;
            _hash = hash;
        }
        _logger.LogInformation("Cambió el archivo de configuración {path}", _path);
        _onChange();
    }

    private byte[] GetHash()
    {
        for (var retry = 0; ; retry++)
        {
            try
            {
                return File.Exists(_path) ? SHA256.HashData(File.ReadAllBytes(_path)) : [];
            }
            catch (IOException) when (retry < 5)
            {
                Thread.Sleep(100);
            }
        }
    }

    public void Dispose()
    {
        _registration.Dispose();
        GC.SuppressFinalize(this);
    }
}
