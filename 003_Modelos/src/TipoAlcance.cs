namespace Modelos
{
    /// <summary>
    /// Enumera los alcances de los requisitos y reglas del cotizador.
    /// </summary>
    public enum TipoAlcance
    {
        /// <summary>
        /// El alcance de los parámetros no está identificado.
        /// </summary>
        Desconocido,

        /// <summary>
        /// Indica que los parámetros tienen alcance global.
        /// </summary>
        Global,

        /// <summary>
        /// Indica que los parámetros tienen alcance en un grupo.
        /// </summary>
        Grupal,

        /// <summary>
        /// Indica que los parámetros tienen alcance individual.
        /// </summary>
        Individual,

        /// <summary>
        /// Ubica los valores en los parámetros globales del paquete.
        /// </summary>
        PorPaquete,

        /// <summary>
        /// Ubica los valores en los parámetros de un grupo.
        /// </summary>
        PorGrupos,

        /// <summary>
        /// Ubica los valores en los parámetros de cada vehículo.
        /// </summary>
        PorVehiculo
    }

    /// <summary>
    /// Enumera los tipos básicos de las variables del cotizador.
    /// </summary>
    public enum Tipo
    {
        /// <summary>
        /// El tipo de la variable no ha sido identificado.
        /// </summary>
        Desconocido,

        /// <summary>
        /// Indica que la variable es numérica.
        /// </summary>
        Numerico,

        /// <summary>
        /// Indica que la variable es booleana.
        /// </summary>
        Booleano,

        /// <summary>
        /// Indica que la variable es cadena de caracteres.
        /// </summary>
        Texto,

        /// <summary>
        /// Indica que la variable es fecha.
        /// </summary>
        Fecha,

        /// <summary>
        /// Indica que la variable es un valor en moneda.
        /// </summary>
        Moneda,

        /// <summary>
        /// Indica que la variable es texto con máscara de captura.
        /// </summary>
        Mascara
    }

    /// <summary>
    /// Enumera los métodos soportados para consolidar valores en agrupaciones.
    /// </summary>
    public enum Consolidacion
    {
        /// <summary>
        /// No se ha establecido un método de consolidación.
        /// </summary>
        Desconocido,

        /// <summary>
        /// No realiza ninguna consolidación en el resultado.
        /// </summary>
        Ninguna,

        /// <summary>
        /// Consolida sumando los valores que van a esta agrupación.
        /// </summary>
        Suma,

        /// <summary>
        /// Consolida contando la cantidad de elementos que van a esta agrupación.
        /// </summary>
        Conteo,

        /// <summary>
        /// Consolida tomando el valor máximo de los valores que van a esta agrupación.
        /// </summary>
        Maximo,

        /// <summary>
        /// Consolida tomando el valor mínimo de los valores que van a esta agrupación.
        /// </summary>
        Minimo,

        /// <summary>
        /// Agrupa los resultados que van a cada instancia de esta agrupación.
        /// </summary>
        AgruparPor,

        /// <summary>
        /// Consolida promediando los valores que van a esta agrupación.
        /// </summary>
        Promedio,

        /// <summary>
        /// El valor no se consolida ni se agrupa.
        /// </summary>
        Omitir,

        /// <summary>
        /// El valor crea una fila nueva en la agrupación.
        /// </summary>
        CrearFila
    }

    /// <summary>
    /// Outcome of an exchange with the rules engine. The other enums here put Desconocido first as
    /// their default value 0. This one puts Succeeded first, so a result that is never assigned
    /// reads as success.
    /// </summary>
    public enum ResultadoOperacion
    {
        /// <summary>
        /// This member has value 0, the default for any unassigned field of this type.
        /// </summary>
        Succeeded,
        Failed,
        /// <summary>
        /// The spelling is part of the member name. Code and serialized text that use names rather
        /// than numbers must match it exactly.
        /// </summary>
        Unkown
    }
}
