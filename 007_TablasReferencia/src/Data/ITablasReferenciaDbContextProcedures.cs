/*
 * Declares the asynchronous procedure calls of the TablasReferencia context. The interface is
 * partial, so other declarations can add members.
 */
using TablasReferencia.Models.POCO;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace TablasReferencia.Data;

public partial interface ITablasReferenciaDbContextProcedures
{
    /// <summary>
    /// Returns the rows as a list of spCargueArchivoResult. Every argument is nullable or optional,
    /// and cancellationToken defaults to none.
    /// </summary>
    Task<List<spCargueArchivoResult>> spCargueArchivoAsync(int? archivoId, long? procesoId, int? configuracionId, string nombreArchivoLog, string csv, string rutaLog, DateTime? periodoInicio, DateTime? periodoFin, bool? borrar, OutputParameter<int> returnValue = null, CancellationToken cancellationToken = default);
}
