using System.Globalization;

namespace Modelos
{
    /// <summary>
    /// Representan las variables usadas en las líneas de código de 
    /// los requisitos y reglas del cotizador.
    /// </summary>
    public class ParametrosReglas
    {
        /// <summary>
        /// El identificador de la variable en <b>camel case</b>.
        /// </summary>
        public string? Identificador { get; set; }

        /// <summary>
        /// <i>True</i> si la variable está definida como de entrada;
        /// de lo contrario <i>false</i>.
        /// </summary>
        public bool Entrada { get; set; }

        /// <summary>
        /// <i>True</i> si la variable está definida como de salida;
        /// de lo contrario <i>false</i>.
        /// </summary>
        public bool Salida { get; set; }

        /// <summary>
        /// El valor actual de la variable en el motor de ejecución.
        /// </summary>
        public object? Valor { get; set; }

        /// <summary>
        /// El tipo de datos de la variable.
        /// </summary>
        public Tipo Tipo { get; set; }

        /// <summary>
        /// El identificador único del atributo al que pertenece la variable,
        /// en caso de estar definida en el alcance <i>Individual</i> o
        /// <i>Grupal</i>.
        /// </summary>
        public int DefinicionAgrupacionId { get; set; }

        /// <summary>
        /// El nombre de la agrupacion al que pertenece la variable,
        /// en caso de estar definida en el alcance <i>Individual</i> o
        /// <i>Grupal</i>.
        /// </summary>
        public string? DefinicionAgrupacion { get; set; }

        /// <summary>
        /// El identificador único de la agrupacion en caso de una agrupacion
        /// de destino en los alcances <i>Individual</i> o <i>Grupal</i>.
        /// </summary>
        public int DefinicionAgrupacionIdDestino { get; set; }

        /// <summary>
        /// El nombre de la agrupacion en caso de una agrupacion
        /// de destino en los alcances <i>Individual</i> o <i>Grupal</i>.
        /// </summary>
        public string? DefinicionAgrupacionDestino { get; set; }

        /// <summary>
        /// El método de consolidación en caso de una agrupacion
        /// de destino en los alcances <i>Individual</i> o <i>Grupal</i>.
        /// </summary>
        public Consolidacion Consolidacion { get; set; }

        /// <summary>
        /// Indica si la variable fue modificada en la fase actual del cálculo.
        /// </summary>
        public bool PasoActual { get; set; }

        /// <summary>
        /// Indica si la variable está actualizada tras la evaluación de los requisitos.
        /// </summary>
        public bool Actualizado { get; set; }

        /// <summary>
        /// Devuelve una representación de texto del parámetro. Útil para la depuración
        /// y la visualización del especio de trabajo del motor de reglas.
        /// </summary>
        public override string ToString()
        {
            // Any type other than a non-null numeric is formatted by its own ToString under the
            // current culture. A null value always shows as the literal text "null".
            string valorStr = Valor?.ToString() ?? "null";

            // Only numeric values are reformatted, so that the decimal separator does not change
            // with the server culture.
            if (Tipo == Tipo.Numerico && Valor != null)
            {
                // This unboxes straight to double, so Valor must hold a boxed double. A boxed int
                // or decimal throws InvalidCastException here. For example, 0.5 prints as "0.5"
                // even under a culture that would write "0,5".
                valorStr = ((double)Valor).ToString(CultureInfo.InvariantCulture);
            }

            // A variable named tasa holding 0.5 is shown as "tasa (0.5)". A null identifier leaves
            // only " (…)".
            return $"{Identificador} ({valorStr})";
        }

    }
}
