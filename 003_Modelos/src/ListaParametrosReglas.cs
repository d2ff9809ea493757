using System.Collections.Generic;

namespace Modelos
{
    /// <summary>
    /// Especializa la clase List para manejar colecciones de
    /// valores de las variables paramétricas que se van a 
    /// intercambiar con el motor de reglas.
    /// </summary>
    /// <remarks>
    /// Esta es la principal estructura de datos del FrontEnd.
    /// Mantiene desde los parámetros de entrada, como elemento
    /// principal del diálogo con el cliente.
    /// </remarks>
    public class ListaParametrosReglas : List<ParametrosReglas>
    {
    }
}
