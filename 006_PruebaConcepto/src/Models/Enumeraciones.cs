namespace PruebaConcepto.Models;

/// <summary>
/// Entidades del producto; el orden Paquete &lt; Producto &lt; Plan &lt; Amparo es el de su jerarquía.
/// </summary>
public enum Entity
{
    Paquete,
    Producto,
    Plan,
    Amparo,
    Proceso,
    ParametroLista
}

/// <summary>
/// Alcances con parámetros que un paso muestra o captura.
/// </summary>
[Flags]
public enum Alcances
{
    Ninguno = 0,
    Global = 1,
    Grupal = 2,
    Individual = 4
}

/// <summary>
/// Tipos de paso de un workflow; los valores son los ids de workflow.tpp_TipoPaso.
/// </summary>
public enum TipoPaso
{
    Inicio = 1,
    Fin = 2,
    Condicional = 3,
    Actividad = 4
}

/// <summary>
/// Tipos de las columnas de una tabla de referencia; los valores son los ids de referencia.tco_TipoColumna.
/// </summary>
public enum TipoColumna
{
    Texto = 1,
    Entero = 2,
    Fecha = 3,
    Flotante = 4
}

/// <summary>
/// Estados de un proceso; los valores son los ids de pet_ProcesoEstado.
/// </summary>
public enum ProcesoEstado
{
    Pendiente = 1,
    Error = 2,
    Completado = 3,
    CompletadoConErrores = 4,
    Cancelado = 5
}

/// <summary>
/// Tipos de proceso; los valores son los ids de pti_ProcesoTipo.
/// </summary>
public enum ProcesoTipo
{
    Cargue = 1
}

/// <summary>
/// Tipos de regla; los valores son los ids de producto.rti_ReglaTipo.
/// </summary>
public enum ReglaTipo
{
    Funcion = 1,
    ProcedimientoLectura = 2,
    MetodoLectura = 3,
    SLIP = 4,
    Validacion = 5
}
