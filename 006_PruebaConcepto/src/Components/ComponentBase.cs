using Kernel.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using PruebaConcepto.Services;
using PruebaConcepto.Shared;

namespace PruebaConcepto.Components;

/// <summary>
/// Base for components that log under the category of T. Subclasses supply RefreshData, which
/// OnInitialized calls once with false.
/// </summary>
public abstract class ComponentBase<T> : Microsoft.AspNetCore.Components.ComponentBase, IDisposable where T : Microsoft.AspNetCore.Components.ComponentBase
{
 bool _isDisposed;

 /// <summary>
 /// Obtiene el manejador de error cascada
 /// </summary>
 [CascadingParameter] public ErrorHandler ErrorHandler { get; set; } = null!;
 /// <summary>
 /// Obtiene el manejador de mensajes en cascada
 /// </summary>
 [CascadingParameter] public MessageHandler MessageHandler { get; set; } = null!;
 /// <summary>
 /// Indica que el componente ha sido inicializado
 /// </summary>
 public bool Initialized { get; protected set; }
 /// <summary>
 /// Servicio de Valvito
 /// </summary>
 [Inject] protected ValvitoService ValvitoService { get; set; } = null!;
 /// <summary>
 /// Obtiene el registrador de eventos del componente
 /// </summary>
 [Inject] protected ILogger<T> Logger { get; set; } = null!;

 /// <summary>
 /// Nuevo Stopwatch
 /// </summary>
 protected Kernel.Helpers.Helpers.NEStopwatch TotalElapsedTime { get; set; } = Kernel.Helpers.Helpers.NEStopwatch.StartNew();
 /// <summary>
 /// Indica si el componente está ocupado
 /// </summary>
 protected bool IsBussy { get; set; } = false;
 /// <summary>
 /// Indica si el componente ya ha sido desalojado
 /// </summary>
 public bool IsDisposed => _isDisposed;

 protected abstract void RefreshData(bool stateHasChanged);

 /// <summary>
 /// Método para inicializar el componente
 /// </summary>
 protected override void OnInitialized()
 {
  TotalElapsedTime = Kernel.Helpers.Helpers.NEStopwatch.StartNew();
  Initialized = true;
  // Stays true until the next OnAfterRender, which clears it and asks for one more render.
  IsBussy = true;
  Logger.LogTrace("OnInitialized para {Name}", typeof(T).Name);
  RefreshData(false);
 }

 /// <summary>
 /// Método que se ejecuta luego de renderizar el componente
 /// </summary>
 protected override void OnAfterRender(bool firstRender)
 {
  base.OnAfterRender(firstRender);
  var wasBussy = IsBussy;
  // The extra render is requested only while busy is set, so the following pass finds it false and
  // does not loop. It is skipped after disposal.
  if (IsBussy) { IsBussy = false; if (!IsDisposed) InvokeAsync(StateHasChanged); }
  Logger.LogTrace("El cargue de {Name} tomó {TotalElapsedTime}; firstRender={firstRender}; IsBussy={isBussy}",typeof(T).Name, TotalElapsedTime, firstRender, wasBussy);
  // Only the first render restarts the timer. Later renders reset it.
  if (!firstRender) TotalElapsedTime.Reset(); else TotalElapsedTime.Restart();
 }

 /// <summary>
 /// Libera recursos adicionales
 /// </summary>
 public virtual void ReleaseResources() { }

 /// <summary>
 /// Libera los recursos usados por el componente
 /// </summary>
 public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

 /// <summary>
 /// Limpia los referencias a eventos y los recursos creados por este componente.
 /// </summary>
 protected virtual void Dispose(bool disposing)
 {
  Logger.LogInformation("In ComponentBase.Dispose.{typeof(T).Name}; disposing={disposing}; _disposed={_isDisposed}", typeof(T).Name,disposing, _isDisposed );
  // The flag makes repeated Dispose calls run ReleaseResources only once.
  if (!_isDisposed) { _isDisposed = true; ReleaseResources(); if (disposing) { GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect(); } }
 }
}
