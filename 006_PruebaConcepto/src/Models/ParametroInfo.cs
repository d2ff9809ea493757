namespace PruebaConcepto.Models;

using Kernel.Helpers.Extensions;
using Modelos;

/// <summary>
/// Fila plana de la definición de un parámetro en el paso de una tarea; un parámetro con lista
/// trae una fila por cada valor de la lista (ParametroLista es el id de la lista).
/// </summary>
public class TareaParametroInfo
{
    public string Identificador { get; init; }
    public string DefinicionParametro { get; init; }
    public string Descripcion { get; init; }
    public Tipo Tipo { get; init; }
    public TipoAlcance Alcance { get; init; }
    public int PasoId { get; init; }
    public TipoPaso TipoPaso { get; init; }
    public int DefinicionTareaId { get; init; }
    public int DefinicionParametroId { get; init; }
    public bool Entrada { get; init; }
    public bool Salida { get; init; }
    public bool? Captura { get; init; }
    public bool Presentacion { get; init; }
    public int Posicion { get; init; }
    public Consolidacion Consolidacion { get; init; }
    public string Formato { get; init; }
    public string RegexValidacion { get; init; }
    public int? DefinicionAgrupacionId { get; init; }
    public string DefinicionAgrupacion { get; init; }
    public int? DefinicionAgrupacionIdDestino { get; init; }
    public string DefinicionAgrupacionDestino { get; init; }
    public int? ParametroLista { get; init; }
    public string ParametroValor { get; init; }
}

/// <summary>
/// Parámetro de una tarea en un paso. Valores es la lista del identificador al que pertenece, no
/// una copia.
/// </summary>
public class ParametroInfo
{
    public ParametroInfo()
    {
    }

    public ParametroInfo(TareaParametroInfo tareaParametroInfo, List<object> valores)
    {
        this.CopyObjectProperties(tareaParametroInfo);
        Valores = valores;
    }

    public int DefinicionParametroId { get; set; }
    public string Identificador { get; set; }
    /// <summary>
    /// Nombre del parámetro; es el título del editor y la columna de la grilla.
    /// </summary>
    public string DefinicionParametro { get; set; }
    public string Descripcion { get; set; }
    public Tipo Tipo { get; set; }
    public bool Entrada { get; set; }
    public bool Salida { get; set; }
    public bool? Captura { get; set; }
    public bool Presentacion { get; set; }
    public int Posicion { get; set; }
    public Consolidacion Consolidacion { get; set; }
    public string Formato { get; set; }
    public string RegexValidacion { get; set; }
    public int? DefinicionAgrupacionId { get; set; }
    public string DefinicionAgrupacion { get; set; }
    public int? DefinicionAgrupacionIdDestino { get; set; }
    public string DefinicionAgrupacionDestino { get; set; }
    /// <summary>
    /// Valores permitidos cuando el parámetro tiene lista; null si no la tiene.
    /// </summary>
    public List<string> ParametroValores { get; set; }
    public List<object> Valores { get; set; } = [];
}

/// <summary>
/// Un identificador de un alcance con sus valores (uno por fila) y los pasos y tareas que lo usan.
/// </summary>
public class IdentificadoresInfo(string identificador, Tipo tipo, List<PasosInfo> pasosInfos)
{
    public string Identificador { get; set; } = identificador;
    public Tipo Tipo { get; set; } = tipo;
    public List<object> Valores { get; set; } = [];
    public List<PasosInfo> PasosInfos { get; set; } = pasosInfos;
}

public record PasosInfo(int PasoId, TipoPaso TipoPaso, List<TareasInfo> TareasInfos);

public record TareasInfo(int DefinicionTareaId, List<ParametroInfo> ListaParametros);
