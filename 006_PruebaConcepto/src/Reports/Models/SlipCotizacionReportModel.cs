/*
 * Mutable data holder for a quotation slip report: text and numeric header fields plus lists of
 * risks, deductibles and premiums, each list starting empty rather than null.
 */
using System.Globalization;

namespace PruebaConcepto.Reports.Models;

public class SlipCotizacionReportModel
{
    public SlipCotizacionReportModel()
    {
        // Stamps the proposal date once, at construction, using the long date pattern of the es-CO
        // culture, so the weekday and month appear as Spanish words.
        FechaPropuesta = DateTime.Now.ToString("D", new CultureInfo("es-CO"));
    }

    public string FechaPropuesta { get; set; }
    public string Tomador { get; set; }
    public string IdTomador { get; set; }
    public string FechaInicio { get; set; }
    public string FechaFin { get; set; }
    public string FormaPago { get; set; }
    public string ListaZonas { get; set; }
    public double TotalCoberturaCOP { get; set; }
    public double PrimaSeleccionadaRCC { get; set; }
    public double PrimaSeleccionadaTotal { get; set; }

    public List<Riesgo> Riesgos { get; set; } = [];
    public List<Deducible> Deducibles { get; set; } = [];
    public List<DeducibleUsoVehiculo> DeduciblesUsoVehiculo { get; set; } = [];
    public List<PrimaInfo> Primas { get; set; } = [];
    public List<PrimaExt> PrimasExt { get; set; } = [];
}
