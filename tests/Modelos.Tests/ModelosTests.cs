/*
 * Checks two model behaviours. ParametrosReglas.ToString prints a numeric value with a dot even
 * when the culture is es-CO, and prints null when there is no value. GrupoInfo works as a
 * dictionary key that matches on all three of its values.
 */
using System.Globalization;

namespace Modelos.Tests;

public class ModelosTests
{
    [Fact]
    public void ParametrosReglas_ToString_NumericoSinDependerDeLaCultura()
    {
        // es-CO uses a comma as its decimal separator, so getting "0.5" shows that the formatting
        // ignores the current culture.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("es-CO");
        Assert.Equal("tasa (0.5)", new ParametrosReglas { Identificador = "tasa", Tipo = Tipo.Numerico, Valor = 0.5 }.ToString());
        Assert.Equal("placa (null)", new ParametrosReglas { Identificador = "placa", Tipo = Tipo.Texto }.ToString());
    }

    [Fact]
    public void GrupoInfo_ComoLlaveAgrupaPorSusTresCampos()
    {
        var variables = new ListaVariablesCotizador();
        variables.ParametrosGrupales[new GrupoInfo(1, "RC", "AgrupacionRC")] = [new ListaParametrosReglas()];
        Assert.True(variables.ParametrosGrupales.ContainsKey(new GrupoInfo(1, "RC", "AgrupacionRC")));
        Assert.False(variables.ParametrosGrupales.ContainsKey(new GrupoInfo(1, "RC", "Otra")));
    }
}
