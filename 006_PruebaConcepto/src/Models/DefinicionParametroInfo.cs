/*
 * Data holders for a step's parameters. ParametrosGrupo pairs a grouping-key id with a parameter
 * list. DefinicionParametroInfo carries a step and its task, with parameters split into global,
 * per-group and individual lists.
 */
namespace PruebaConcepto.Models;

using Modelos;

public class ParametrosGrupo
{
    public int DefinicionAgrupacionLlaveId { get; set; }

    public List<ParametroInfo> ParametrosGrupales { get; set; } = [];
}

public class DefinicionParametroInfo
{
    public int PasoId { get; set; }
    public string? Paso { get; set; }
    public int DefinicionTareaId { get; set; }
    public string? Tarea { get; set; }
    public TipoPaso TipoPaso { get; set; }
    public int Orden { get; set; }
    public ListaParametrosInfo ParametrosGlobales { get; set; } = [];
    public Dictionary<GrupoInfo, ListaParametrosInfo> ParametrosGrupales { get; set; } = [];
    public ListaParametrosInfo ParametrosIndividuales { get; set; } = [];

    /// <summary>
    /// Orden is not set here and stays zero.
    /// </summary>
    public DefinicionParametroInfo(int pasoId, string paso, int definicionTareaId, string tarea, TipoPaso tipoPaso)
    {
        PasoId = pasoId;
        Paso = paso;
        DefinicionTareaId = definicionTareaId;
        Tarea = tarea;
        TipoPaso = tipoPaso;
    }

    /// <summary>
    /// Leaves every id and Orden at zero and the three parameter collections at their empty
    /// initializers.
    /// </summary>
    public DefinicionParametroInfo()
    {
    }
}
