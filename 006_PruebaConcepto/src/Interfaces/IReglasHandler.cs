namespace PruebaConcepto.Interfaces;

using PruebaConcepto.Models;

/// <summary>
/// Quien procesa los parámetros de un paso con las reglas y devuelve el paso resultante.
/// </summary>
public interface IReglasHandler
{
    DefinicionParametroInfoEx OnVerifyParameters(DefinicionParametroInfoEx paso, bool onlyUpdateValues);
}
