namespace PruebaConcepto.Interfaces;

/// <summary>
/// Dueño que un componente hijo avisa cuando su estado cambió.
/// </summary>
public interface INotifyUpdate
{
    void NotifyStateHasChanged(object sender);
}
