/*
 * Wraps a DefinicionParametroInfo for editing. The constructor copies its properties, wraps each
 * parameter as ParametroInfoEx inside ListaParametros built with this instance, and derives the
 * Alcances flags from them. Entered rows are kept separately per group and for individual
 * parameters. IsCompleted compares those rows with the editable parameters of each active scope
 * and raises PropertyChanged when its result flips, while Dispose releases the lists once.
 */
namespace PruebaConcepto.Models;


using Kernel.Helpers.Extensions;

using Modelos;

using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;

using Infraestructura;
using Kernel.Helpers;

using TablasReferencia;

public class DefinicionParametroInfoEx : INotifyPropertyChanged, IDisposable
{
    public int PasoId { get; set; }
    public string? Paso { get; set; }
    public int DefinicionTareaId { get; set; }
    public string? Tarea { get; set; }
    public TipoPaso TipoPaso { get; set; }
    public int Orden { get; set; }
    public Alcances Alcances { get; set; }
    public int ActiveTabIndex { get; set; }
    public ListaParametros ParametrosGlobales { get; set; }
    public Dictionary<GrupoInfo, ListaParametros> ParametrosGrupales { get; set; }
    public Dictionary<GrupoInfo, List<IDictionary<string, object>>> ListaParametrosGrupales { get; set; } = [];
    public ListaParametros ParametrosIndividuales { get; set; }
    public List<IDictionary<string, object>> ListaParametrosIndividuales { get; set; } = [];
    public bool IsEnabled { get; set; }
    public bool IsBussy { get; set; }

    /// <summary>
    /// Recomputed on every read. Scopes are checked Global, then Grupal, then Individual, stopping
    /// at the first incomplete one. Example: with Alcances Individual, one editable individual
    /// parameter and no rows in ListaParametrosIndividuales, the result is false.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            bool isNotCompleted = false;
            if (Alcances.HasFlag(Alcances.Global))
            {
                // A null global list counts as complete.
                isNotCompleted |= ParametrosGlobales?.IsCompleted == false;
            }

            if (!isNotCompleted && Alcances.HasFlag(Alcances.Grupal))
            {
                // With no row lists registered, the group check is skipped; groups missing from
                // ListaParametrosGrupales are skipped too.
                if (ListaParametrosGrupales?.Count > 0)
                {
                    foreach (var parametroGrupal in ParametrosGrupales)
                    {
                        if (ListaParametrosGrupales.TryGetValue(parametroGrupal.Key, out List<IDictionary<string, object>>? listaParametrosGrupales))
                        {
                            // A group is incomplete when it has any editable parameter yet no
                            // entered rows; fully read-only groups never block.
                            isNotCompleted |= parametroGrupal.Value.Any(x => !x.IsReadOnly) == true && listaParametrosGrupales.Count == 0;
                        }
                        if (isNotCompleted)
                        {
                            break;
                        }
                    }
                }
            }
            if (!isNotCompleted && Alcances.HasFlag(Alcances.Individual))
            {
                isNotCompleted |= ParametrosIndividuales?.Any(x => !x.IsReadOnly) == true && ListaParametrosIndividuales.Count == 0;
            }

            // Evitar ciclos repetidos notificando el cambio de IsCompleted
            if (_isCompleted != !isNotCompleted)
            {
                _isCompleted = !isNotCompleted;
                OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
            }
            return _isCompleted;
        }
    }

    /// <summary>
    /// Inicio and Fin steps never report entries.
    /// </summary>
    public bool HasEntries => TipoPaso != TipoPaso.Inicio && TipoPaso != TipoPaso.Fin
                              ? ParametrosGlobales.HasEntries || ParametrosIndividuales.HasEntries || ParametrosGrupales.Any(x => x.Value.HasEntries)
                              : false;

    /// <summary>
    /// Fin steps are always visible; other steps are visible when any list is.
    /// </summary>
    public bool IsVisible => TipoPaso == TipoPaso.Fin
                              ? true
                              : ParametrosGlobales.IsVisible || ParametrosIndividuales.IsVisible || ParametrosGrupales.Any(x => x.Value.IsVisible);
    /// <summary>
    /// Fin steps are always read-only; otherwise every list must be, and having no groups counts as
    /// read-only.
    /// </summary>
    public bool IsReadOnly => TipoPaso != TipoPaso.Fin
                              ? ParametrosGlobales.IsReadOnly && ParametrosIndividuales.IsReadOnly && !ParametrosGrupales.Any(x => !x.Value.IsReadOnly)
                              : true;
    public ResultadoOperacion? Resultado { get; set; }

    bool _isProcessed;
    public bool IsProcessed
    {
        get => _isProcessed;
        set
        {
            if (_isProcessed != value)
            {
                // The field changes before the handlers run, so they read the new value.
                _isProcessed = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(IsProcessed)));
            }
        }
    }
    public event PropertyChangedEventHandler? PropertyChanged;


    /// <summary>
    /// The ListaParametros are assigned after CopyObjectProperties, so they replace whatever it set
    /// for these properties; each group also gets an empty row list under the same key.
    /// </summary>
    public DefinicionParametroInfoEx(DefinicionParametroInfo definicionParametroInfo)
    {
        this.CopyObjectProperties(definicionParametroInfo);
        ParametrosGlobales = new ListaParametros(this);
        ParametrosGrupales = [];
        ParametrosIndividuales = new ListaParametros(this);
        Alcances = Alcances.Ninguno;
        LlenarLista(ParametrosGlobales, definicionParametroInfo.ParametrosGlobales);
        LlenarLista(ParametrosIndividuales, definicionParametroInfo.ParametrosIndividuales);
        foreach (var parametrosGrupo in definicionParametroInfo.ParametrosGrupales)
        {
            var listaParametroGrupales = new ListaParametros(this);
            LlenarLista(listaParametroGrupales, parametrosGrupo.Value);
            ParametrosGrupales.Add(parametrosGrupo.Key, listaParametroGrupales);
            ListaParametrosGrupales.Add(parametrosGrupo.Key, []);
        }
        // A scope flag is set only if its parameters include an input, or an output that is also
        // presented; a list holding just an output without Presentacion adds no flag.
        if (ParametrosGlobales?.Any(x => x.Entrada || (x.Salida && x.Presentacion)) == true)
        {
            Alcances |= Alcances.Global;
        }

        if (ParametrosIndividuales?.Any(x => x.Entrada || (x.Salida && x.Presentacion)) == true)
        {
            Alcances |= Alcances.Individual;
        }

        if (ParametrosGrupales?.Any(x => x.Value.Any(y => y.Entrada || (y.Salida && y.Presentacion))) == true)
        {
            Alcances |= Alcances.Grupal;
        }
    }
    /// <summary>
    /// Wraps each source parameter in ParametroInfoEx, keeping source order.
    /// </summary>
    static void LlenarLista(ListaParametros destino, List<ParametroInfo> fuente)
    {
        foreach (var parametroInfo in fuente)
        {
            destino.Add(new ParametroInfoEx(parametroInfo));
        }
    }
    /// <summary>
    /// The sender is passed through, so the event can be raised on behalf of another object.
    /// </summary>
    public void OnPropertyChanged(object sender, PropertyChangedEventArgs e) => PropertyChanged?.Invoke(sender, e);
    /// <summary>
    /// Disposes every parameter list, then nulls them; HasEntries, IsVisible and IsReadOnly read
    /// these without null checks, so they must not be used afterwards.
    /// </summary>
    public void ReleaseResources()
    {
        ParametrosGlobales.Dispose();
        ParametrosIndividuales.Dispose();
        foreach (var parametrosGrupo in ParametrosGrupales)
        {
            parametrosGrupo.Value.Dispose();
        }
        ParametrosGlobales = null!;
        ParametrosIndividuales = null!;
        ParametrosGrupales = null!;
    }
    private bool _disposed;
    /// <summary>
    /// Last value returned by IsCompleted; starting at false, the first read that finds the step
    /// complete raises PropertyChanged.
    /// </summary>
    bool _isCompleted;

    /// <summary>
    /// The _disposed guard makes ReleaseResources run at most once through this path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            _disposed = true; // mark as disposed *before* cleaning resources
            ReleaseResources();

            if (disposing)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
