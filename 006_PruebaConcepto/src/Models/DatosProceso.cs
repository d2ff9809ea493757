/*
 * Positional record pairing a master entity with a record's process definition and process.
 */
namespace PruebaConcepto.Models;

public record DatosProceso(EntityInfo MasterRecord, int RecordId, string Nombre, int DefinicionProcesoId, string DefinicionProceso, int ProcesoId, string Proceso);
