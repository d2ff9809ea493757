/*
 * Report variable with a name and a scope type, whose Valores list starts empty.
 */
using Modelos;
using System.Collections.Generic;

namespace PruebaConcepto.Components.Reportes
{
    record VariableReporte(string Nombre, TipoAlcance TipoAlcance)
    {
        public List<object> Valores = [];
    }
}
