/*
 * A plain object holding one parameter's identifier, its untyped value, its scope and
 * consolidation numbers, and its Entrada, Salida and Captura flags.
 */
namespace Infraestructura.Models;

public class Parametro
{
    public string Identificador { get; set; }
    public object Valor { get; set; }
    public int Alcance { get; set; }
    public bool Entrada { get; set; }
    public bool Salida { get; set; }
    public bool Captura { get; set; }
    public int Consolidacion { get; set; }
}
