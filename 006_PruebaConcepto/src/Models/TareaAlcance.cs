/*
 * Positional record grouping a scope with its optional grouping id, parameters and rules.
 */
using System.Collections.Generic;

namespace PruebaConcepto.Models
{
    public record TareaAlcance(int AlcanceId, int? AgrupacionId, string Alcance, List<TareaParametro> TareaParametros, List<TareaRegla> TareaRegla)
    {
    }
}
