/*
 * Premium figures per class, grouped by vehicle use in PrimaExt for report tables.
 */
namespace PruebaConcepto.Reports.Models;

public record PrimaInfo(
    string Clase,
    double Prima,
    double PrimaExceso,
    double PrimaRCE,
    double PrimaExcesoRCE
);

public record PrimaExt(
    string UsoVehiculo,
    List<PrimaInfo> Datos
);
