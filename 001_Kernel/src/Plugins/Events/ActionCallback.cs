namespace Kernel.Plugins.Events;

/// <summary>
/// Acciones que requieren argumentos y no requieren procesado del resultado
/// </summary>
/// <param name="args"></param>
public delegate void ActionCallback(object[] args);
