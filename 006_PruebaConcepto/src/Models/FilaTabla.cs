namespace PruebaConcepto.Models;

using System.ComponentModel.DataAnnotations;

/// <summary>
/// Un campo de la tabla de referencia que se va a crear.
/// </summary>
public class FilaTabla
{
    public FilaTabla()
    {
    }

    public FilaTabla(int filaTablaId) => FilaTablaId = filaTablaId;

    public int FilaTablaId { get; set; }
    [Required(ErrorMessage = "El nombre es obligatorio")]
    public string Nombre { get; set; }
    public string Descripcion { get; set; }
    public TipoColumna TipoColumna { get; set; } = TipoColumna.Texto;
    /// <summary>
    /// Longitud de los campos de texto; -1 es MAX.
    /// </summary>
    public int Longitud { get; set; } = -1;
    public bool PermitirNulos { get; set; }
    public bool IsInEditMode { get; set; }
}

/// <summary>
/// Un valor de una lista de parámetros (producto.pva_ParametroValor).
/// </summary>
public class ParametroValorInfo
{
    public int ParametroValorId { get; set; }
    [Required(ErrorMessage = "El nombre es obligatorio")]
    public string Nombre { get; set; }
    public string Descripcion { get; set; }
    [Required(ErrorMessage = "El valor es obligatorio")]
    public string Valor { get; set; }
    public bool IsNewRow { get; set; }
    public bool IsChanged { get; set; }
}
