using Kernel.Helpers.Extensions;

namespace PruebaConcepto;

public class Program
{
    public static void Main(string[] args)
    {
        CreateHostBuilder(args).Build().Run();
    }

    public static IHostBuilder CreateHostBuilder(string[] args) =>
        Host.CreateDefaultBuilder(args)
            .ConfigureDefaultLogging<Program, Startup>()
            .ConfigureWebHostDefaults(webBuilder => webBuilder
                // Serves wwwroot and the packages' _content from the build output in any environment.
                .UseStaticWebAssets()
                .UseStartup<Startup>());
}
