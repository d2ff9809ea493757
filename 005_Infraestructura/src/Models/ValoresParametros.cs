/*
 * Wraps a list of Parametro values; the list is null until it is assigned.
 */
namespace Infraestructura.Models;

public class ValoresParametros
{
    public List<Parametro> Parametros { get; set; }
}
