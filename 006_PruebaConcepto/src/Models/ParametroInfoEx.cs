namespace PruebaConcepto.Models;

using System.ComponentModel;
using Kernel.Helpers.Extensions;
using Modelos;

/// <summary>
/// Parámetro de un paso en pantalla: Valor es el valor que se edita (el primero de Valores al
/// crearlo) y Texto, Numero, Booleano y Fecha son sus vistas por tipo para los editores.
/// </summary>
public class ParametroInfoEx : ParametroInfo, INotifyPropertyChanged
{
    private object _valor;

    public ParametroInfoEx(ParametroInfo parametroInfo)
    {
        this.CopyObjectProperties(parametroInfo);
        // Los parámetros que no se capturan solo los llenan las reglas.
        IsReadOnly = Captura == false;
        _valor = Valores?.Count > 0 ? Valores[0] : null;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsReadOnly { get; set; }

    public object Valor
    {
        get => _valor;
        set
        {
            if (!Equals(_valor, value))
            {
                _valor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Valor)));
            }
        }
    }

    public string Texto { get => Valor?.ToString(); set => Valor = value; }

    public double Numero
    {
        get => Valor is double numero ? numero : double.TryParse(Convert.ToString(Valor), out numero) ? numero : 0;
        set => Valor = value;
    }

    public bool Booleano
    {
        get => Valor is bool booleano ? booleano : bool.TryParse(Convert.ToString(Valor), out booleano) && booleano;
        set => Valor = value;
    }

    public DateTime Fecha
    {
        get => Valor is DateTime fecha ? fecha : DateTime.TryParse(Convert.ToString(Valor), out fecha) ? fecha : (DateTime)GetDefaultValue(Tipo.Fecha);
        set => Valor = value;
    }

    /// <summary>
    /// Valor inicial de una fila nueva según el tipo; null para los textos.
    /// </summary>
    public static object GetDefaultValue(Tipo tipo) => tipo switch
    {
        Tipo.Numerico or Tipo.Moneda => 0d,
        Tipo.Booleano => false,
        Tipo.Fecha => DateTime.Today,
        _ => null
    };
}

/// <summary>
/// Parámetros de un alcance de un paso; avisa al paso dueño cuando cambia el valor de alguno.
/// </summary>
public class ListaParametros(DefinicionParametroInfoEx owner) : List<ParametroInfoEx>, IDisposable
{
    public new void Add(ParametroInfoEx parametro)
    {
        parametro.PropertyChanged += OnParametroChanged;
        base.Add(parametro);
    }

    /// <summary>
    /// Completa cuando todos los parámetros que se capturan tienen valor.
    /// </summary>
    public bool IsCompleted => this.Where(x => x.Entrada && !x.IsReadOnly).All(x => !string.IsNullOrEmpty(x.Texto));

    public bool HasEntries => this.Any(x => x.Entrada && !x.IsReadOnly);

    public bool IsVisible => this.Any(x => x.Entrada || (x.Salida && x.Presentacion));

    public bool IsReadOnly => this.All(x => x.IsReadOnly);

    private void OnParametroChanged(object sender, PropertyChangedEventArgs e) => owner.OnPropertyChanged(sender, e);

    public void Dispose()
    {
        ForEach(x => x.PropertyChanged -= OnParametroChanged);
        Clear();
    }
}
