namespace TablasReferencia.Data;

/// <summary>
/// Valor de salida de un procedimiento almacenado, fijado al terminar la ejecución.
/// </summary>
public class OutputParameter<TValue>
{
    public TValue Value { get; internal set; }
}
