/*
 * Immutable record of zone, vehicle use and selected passenger coverage limit.
 */
namespace PruebaConcepto.Reports.Models;

public record Riesgo(string Zona, string UsoVehiculo, double LimiteSeleccionadoCapaBasicaSMMLVPasajeros);
