namespace Modelos;


/// <summary>
/// Representa la información de un grupo de agrupación en el cotizador.
/// </summary>
/// <param name="DefinicionAgrupacionId">
/// El identificador único del grupo de agrupación.
/// </param>
/// <param name="Identificador">
/// El identificador único del elemento en el grupo de agrupación.
/// </param>
/// <param name="NombreDefinicionAgrupacion">
/// El nombre del grupo de agrupación al que pertenece el
/// elemento en cuestión.
/// </param>
public record GrupoInfo(int DefinicionAgrupacionId,
                        string? Identificador,
                        string? NombreDefinicionAgrupacion)
{
}
