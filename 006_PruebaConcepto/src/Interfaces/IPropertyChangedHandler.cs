namespace PruebaConcepto.Interfaces;

/// <summary>
/// Dueño que recibe los cambios de propiedades de los controles de parámetros.
/// </summary>
public interface IPropertyChangedHandler
{
    void OnPropertyChanged(object sender, string propertyName);
}
