using System;
using PruebaConcepto.Models;

namespace PruebaConcepto.Pages.TablasReferencia
{
    /// <summary>
    /// Representa un registro de carga de archivo.
    /// </summary>
    public record CargueArchivo(string BaseDatos, string Archivo, DateTime? FechaCargue, string Estado, ProcesoEstado ProcesoEstado, int Progreso);

    /// <summary>
    /// Representa la información de un archivo.
    /// </summary>
    public record ArchivoInfo(string Name, decimal Size);
}
