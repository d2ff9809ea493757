namespace Kernel.Plugins.Events;

/// <summary>
/// <para>Define el modelo para la clase Plugin<br/><seealso cref="PluginsManager.Add(IEvent)"/></para>
/// </summary>
/// <remarks>
/// Esta clase es heredada por <see cref="IPluginModule"/>, se utiliza para crear plugins por código.<br/>
/// La desventaja es que hay que recompilar el código del plugin en caso de algún cambio.
/// <example> <para>Ejemplo:</para>
/// <code>
/// PluginsManager.Add(new Action("WebAppExample", ActionType.InitializeApp, (args) => Console.WriteLine("Se ha ejecutado el action WebAppExample/InitializeApp")));
/// PluginsManager.Add(new Filter&lt;bool&gt;("WebAppExample", FilterType.DependencyDBContext, (args) => false));
/// </code>
/// </example>
/// </remarks>
public interface IEvent
{
    /// <summary>
    /// Obtiene el nombre del API.
    /// </summary>
    string PluginModuleName { get; }

    /// <summary>
    /// Obtiene el nombre del tipo del evento.<br/>
    /// <remarks>
    /// <para>En el <see cref="IEvent"/> de tipo <see cref="EventType.Action"/> se loguea<br/>
    /// los errores que se producen al instanciar <see cref="PluginsManager"/> para verificar que funcionan los plugins.</para>
    /// <para>Para utilizar <see cref="IPluginModule"/> hay que crear los método de <see cref="PluginsManager.InitializeCommonServices"/>.</para>
    /// </remarks>
    /// </summary>
    string EventName { get; }

    /// <summary>
    /// Obtiene/Establece la prioridad del evento, valores menores van primeroa.
    /// </summary>
    int Priority { get; set; }

    /// <summary>
    /// Establece/Obtiene el tipo de evento.
    /// </summary>
    EventType EventType { get; }

    /// <see cref="PluginModuleName"/> + "." + <see cref="EventName"/>
    public string FullEventName => PluginModuleName + '.' + EventName;
}
