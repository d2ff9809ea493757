using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using PruebaConcepto.Shared;

namespace PruebaConcepto.Tests;

/// <summary>
/// Contexto de bUnit con los servicios tal como el programa los registra (Program y Startup), sobre la
/// muestra de db/ (bash stubs/SqlServer/start.sh); cada pantalla va dentro del ErrorHandler que le da el
/// layout.
/// </summary>
public abstract class ProgramaContext : BunitContext
{
    private static readonly IHost Programa = Program.CreateHostBuilder(["--AddFile=false"]).Build();
    protected readonly IServiceScope _scope = Programa.Services.CreateScope();

    protected ProgramaContext()
    {
        Services.AddFallbackServiceProvider(_scope.ServiceProvider);
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    protected IRenderedComponent<ErrorHandler> Pantalla(Type pagina, int recordId = 0) =>
        Render<ErrorHandler>(p => p.AddChildContent(b =>
        {
            b.OpenComponent(0, pagina);
            if (recordId > 0) b.AddComponentParameter(1, "RecordId", recordId);
            b.CloseComponent();
        }));

    protected override void Dispose(bool disposing)
    {
        _scope.Dispose();
        base.Dispose(disposing);
    }
}
