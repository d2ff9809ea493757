/*
 * Empty result type with no properties, so it maps no columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

public class spCargueArchivoResult
{
}
