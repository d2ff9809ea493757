using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Kernel.Helpers;

/// <summary>
/// Configuración, serialización y manejo de directorios comunes al kernel y a los proyectos.
/// </summary>
public static class KernelHelper
{
    /// <summary>
    /// Opciones de serialización: con sangría y sin distinguir mayúsculas al leer. Los enums van como
    /// número, como los leen las opciones por defecto de quien deserializa.
    /// </summary>
    public static JsonSerializerOptions SerializerOptions { get; } = new()
    {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    /// <summary>
    /// Las mismas opciones de <see cref="SerializerOptions"/>, omitiendo las propiedades nulas.
    /// </summary>
    public static JsonSerializerOptions SerializerOptionsNotNulls { get; } = new(SerializerOptions)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    /// <summary>
    /// Lee appsettings.json y appsettings.{ambiente}.json del directorio actual, y las variables de
    /// ambiente. Sin ambiente se toma ASPNETCORE_ENVIRONMENT o DOTNET_ENVIRONMENT.
    /// </summary>
    public static IConfiguration GetConfiguration(string environmentName, bool optional, bool reloadOnChange)
    {
        environmentName ??= Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT")
            ?? Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT");
        var builder = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile("appsettings.json", optional, reloadOnChange);
        if (!string.IsNullOrEmpty(environmentName))
            builder.AddJsonFile($"appsettings.{environmentName}.json", optional: true, reloadOnChange);
        return builder.AddEnvironmentVariables().Build();
    }

    /// <summary>
    /// Copia los archivos y subdirectorios de <paramref name="sourcePath"/> en
    /// <paramref name="destinationPath"/>. Devuelve false si el origen no existe.
    /// </summary>
    public static bool CopyDirectory(string sourcePath, string destinationPath, bool overwrite)
    {
        var source = new DirectoryInfo(sourcePath);
        if (!source.Exists)
            return false;
        Directory.CreateDirectory(destinationPath);
        foreach (var file in source.GetFiles())
            file.CopyTo(Path.Combine(destinationPath, file.Name), overwrite);
        foreach (var directory in source.GetDirectories())
            CopyDirectory(directory.FullName, Path.Combine(destinationPath, directory.Name), overwrite);
        return true;
    }

    /// <summary>
    /// Borra los archivos y subdirectorios de la ruta, dejando el directorio.
    /// </summary>
    public static void DeleteDirectoryContent(string path)
    {
        var directory = new DirectoryInfo(path);
        if (!directory.Exists)
            return;
        foreach (var file in directory.GetFiles())
            file.Delete();
        foreach (var subdirectory in directory.GetDirectories())
            subdirectory.Delete(true);
    }
}
