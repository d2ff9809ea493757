using Microsoft.AspNetCore.Components;

namespace PruebaConcepto.Shared;

/// <summary>
/// Manejador de mensajes que el layout entrega en cascada a los componentes de la página.
/// </summary>
public partial class MessageHandler
{
    [Parameter] public RenderFragment ChildContent { get; set; }
}
