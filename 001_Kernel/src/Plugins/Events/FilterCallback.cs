namespace Kernel.Plugins.Events;

/// <summary>
/// Acciones que requieren argumentos y requieren procesado del resultado
/// </summary>
/// <typeparam name="T"></typeparam>
/// <param name="args"></param>
/// <returns></returns>
public delegate T FilterCallback<T>(object[] args);
