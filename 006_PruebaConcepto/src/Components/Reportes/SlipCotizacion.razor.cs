/*
 * Takes the process data and the report name, which defaults to SlipCotizacion, as component
 * parameters.
 */
using Microsoft.AspNetCore.Components;
using PruebaConcepto.Models;

namespace PruebaConcepto.Components.Reportes
{
    public partial class SlipCotizacion
    {
        [Parameter]
        public ProcesoInfo ProcesoInfo { get; set; }

        [Parameter]
        public string ReportName { get; set; } = "SlipCotizacion";
    }
}
