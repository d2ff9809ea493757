// Stand-in for the maker's ColoredConsoleLogger library, which is not served: AddColoredConsole
// hands on to the framework's console logger.
using Microsoft.Extensions.Logging;

namespace ColoredConsoleLogger;

public static class ColoredConsoleLoggerExtensions
{
    public static ILoggingBuilder AddColoredConsole(this ILoggingBuilder builder)
    {
        return builder.AddConsole();
    }
}
