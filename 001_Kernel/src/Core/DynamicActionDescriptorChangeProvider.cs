using System.Threading;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.Primitives;

namespace Kernel.Core;

/// <summary>
/// Clase que permite actualizar las rutas del sistema en tiempo de ejecución.
/// </summary>
public class DynamicActionDescriptorChangeProvider : IActionDescriptorChangeProvider
{
    // Instancia global del DynamicActionDescriptorChangeProvider
    public static DynamicActionDescriptorChangeProvider Instance { get; } = new();
    /// <summary>
    /// Replaced on every change; each handed-out token belongs to the source that was current when
    /// it was requested.
    /// </summary>
    private CancellationTokenSource TokenSource { get; set; } = new();

    /// <inheritdoc/>
    public IChangeToken GetChangeToken() => new CancellationChangeToken(TokenSource.Token);

    /// <summary>
    /// Notifica que las rutas han cambiado, lo que recarga las rutas.
    /// </summary>
    public void HasChanged()
    {
        // The new source is installed before the old one is cancelled, so listeners that
        // re-subscribe during cancellation get a live token rather than the disposed one.
        var oldToken = TokenSource;
        TokenSource = new CancellationTokenSource();
        oldToken.Cancel();
        oldToken.Dispose();
    }
}
