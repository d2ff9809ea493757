using Microsoft.AspNetCore.Components;

namespace PruebaConcepto.Shared;

/// <summary>
/// Manejador de errores que el layout entrega en cascada: muestra en un popup el error que le
/// reporta cualquier componente de la página.
/// </summary>
public partial class ErrorHandler
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected string Titulo { get; set; }
    protected string Mensaje { get; set; }
    protected bool Visible { get; set; }

    /// <summary>
    /// Muestra el error. Puede llamarse desde otro hilo (el cotizador procesa en segundo plano),
    /// por eso el refresco pasa por InvokeAsync.
    /// </summary>
    public void ProcessError(string mensaje, string titulo)
    {
        Mensaje = mensaje;
        Titulo = titulo;
        Visible = true;
        InvokeAsync(StateHasChanged);
    }
}
