using Kernel.Plugins.Events;
using Kernel.WebAPI;

namespace Kernel.WebApp;

/// <summary>
/// Opción de menú de la web: un servicio web con el texto que se muestra, su posición y la clase
/// CSS del ícono.
/// </summary>
public class MenuInfo(ModuleService moduleService, IEvent pluginEvent, string text, double position, string classInfo)
    : WebService(moduleService, pluginEvent)
{
    public string Text { get; } = text;

    public double Position { get; } = position;

    public string ClassInfo { get; } = classInfo;
}
