/*
 * Immutable record pairing an integer id with a name, compared by value.
 */
namespace PruebaConcepto.Models;

public record ComboInfo(int Id, string Nombre);
