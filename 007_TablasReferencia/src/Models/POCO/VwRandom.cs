using Microsoft.EntityFrameworkCore;

namespace TablasReferencia.Models.POCO;

/// <summary>
/// Vista vwRandom, sin llave; solo se lee.
/// </summary>
[Keyless]
public class VwRandom
{
}
