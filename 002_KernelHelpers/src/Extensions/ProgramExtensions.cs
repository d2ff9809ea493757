/*
 * Registers the shared logging setup: a coloured console logger, a Debug logger outside
 * production, and a rolling file logger unless the AddFile setting is false. There are two entry
 * points, one for a generic IHostBuilder and one for a WebApplicationBuilder. Both build the file
 * logger's per-category levels from the Logging:LogLevel configuration section in the same way.
 */
using ColoredConsoleLogger;
using Kernel.Helpers.Extensions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Serilog;

namespace Kernel.Helpers.Extensions;
public static class ProgramExtensions
{
    public static IHostBuilder ConfigureDefaultLogging<TProgram, TStartup>(this IHostBuilder hostBuilder)
        where TProgram : class
        where TStartup : class
    {
        return hostBuilder.ConfigureLogging((context, loggingBuilder) =>
         {
             // Outside production the host's default providers are kept, and the coloured console
             // is added on top of them.
             if (context.HostingEnvironment.IsProduction())
                 loggingBuilder.ClearProviders();

             
             loggingBuilder.AddColoredConsole();

             if (!context.HostingEnvironment.IsProduction())
             {
                 loggingBuilder.AddDebug(); // Logger output window
             }
             // AddFile defaults to true, so file logging is on unless the key is set to false.
             if (context.Configuration.GetValue("AddFile", defaultValue:true))
             {

                 var section = "Logging:LogLevel";
                 // A missing Default key yields default(LogLevel), which is Trace.
                 var defaultLogLevel = context.Configuration.GetValue<LogLevel>($"{section}:Default");
                 var logLevelSection = context.Configuration.GetSection(section);
                 // AsEnumerable returns the section itself and all its descendants with full keys.
                 // The section entry carries a null value, so the filter drops it.
                 var logLevelValues = logLevelSection
                     ?.AsEnumerable()
                     .Where(x => x.Value is not null);
                 // Stays null when the section has no values, so the file logger gets no
                 // per-category overrides.
                 Dictionary<string, LogLevel> logLevelFileLogger = null;
                 if (logLevelValues is not null && logLevelValues.Any())
                 {
                     logLevelFileLogger = [];
                     foreach (var kvp in logLevelValues)
                     {
                         // Values that do not parse as a LogLevel name or number are skipped
                         // silently, not reported.
                         if (Enum.TryParse(kvp.Value, out LogLevel logLevelFile))
                         {
                             // "Logging:LogLevel:Microsoft.AspNetCore" becomes the category
                             // "Microsoft.AspNetCore"; the Default entry also appears here under
                             // the name "Default".
                             var nameWithoutPrefix = kvp.Key.Replace($"{section}:", "");
                             logLevelFileLogger.Add(nameWithoutPrefix, logLevelFile);
                         }
                     }
                 }
                 // Writes plain-text files named by date under Logs, each capped at 1073741824
                 // bytes (1 GiB), keeping 31 files.
                 loggingBuilder.AddFile($"Logs/{{Date}}.log", defaultLogLevel, logLevelFileLogger, false, 1073741824L, 31, "{Timestamp:o} [{Level:u3}] {Message} {NewLine}{Exception}");
             }
         });
    }

    public static WebApplicationBuilder ConfigureDefaultLogging<TProgram>(this WebApplicationBuilder builder) where TProgram : class 
    {
        // Unlike the host-builder variant, this clears the default providers in every environment,
        // so only the providers added below remain.
        builder.Logging.ClearProviders();
        if (!builder.Environment.IsProduction())
            builder.Logging.AddDebug(); // Logger output window
        
        builder.Logging.AddColoredConsole();
        // Same file-logger setup as the host-builder variant, reading from the builder's
        // configuration.
        if (builder.Configuration.GetValue("AddFile", defaultValue: true))
        {

            var section = "Logging:LogLevel";
            var defaultLogLevel = builder.Configuration.GetValue<LogLevel>($"{section}:Default");
            var logLevelSection = builder.Configuration.GetSection(section);
            var logLevelValues = logLevelSection
                ?.AsEnumerable()
                .Where(x => x.Value is not null);
            Dictionary<string, LogLevel> logLevelFileLogger = null;
            if (logLevelValues is not null && logLevelValues.Any())
            {
                logLevelFileLogger = [];
                foreach (var kvp in logLevelValues)
                {
                    if (Enum.TryParse(kvp.Value, out LogLevel logLevelFile))
                    {
                        var nameWithoutPrefix = kvp.Key.Replace($"{section}:", "");
                        logLevelFileLogger.Add(nameWithoutPrefix, logLevelFile);
                    }
                }
            }
            builder.Logging.AddFile($"Logs/{{Date}}.log", defaultLogLevel, logLevelFileLogger, false, 1073741824L, 31, "{Timestamp:o} [{Level:u3}] {Message} {NewLine}{Exception}");
        }

        return builder;
    }
}
