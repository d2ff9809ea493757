/*
 * Records for a basic-layer deductible and the deductible list grouped by vehicle use.
 */
namespace PruebaConcepto.Reports.Models;

public record Deducible(double DeducibleCapaBasicaSMMLV, double PorcentajeDeducibleCapaBasica);
public record DeducibleUsoVehiculo(string UsoVehiculo, List<Deducible> Deducibles);
