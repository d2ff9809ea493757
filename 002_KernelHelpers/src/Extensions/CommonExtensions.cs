using System.Data;
using System.Globalization;
using System.Resources;
using Microsoft.Extensions.Configuration;

namespace Kernel.Helpers.Extensions;

public static class CommonExtensions
{
    /// <summary>
    /// Los tipos de ambos arreglos, sin repetidos.
    /// </summary>
    public static Type[] UnionTypes(this Type[] types, Type[] otherTypes)
    {
        return types.Union(otherTypes ?? []).ToArray();
    }

    /// <summary>
    /// Fija la cultura de los hilos nuevos y, si se pide, la del hilo actual. Sin nombre se toma
    /// la clave Culture de la configuración.
    /// </summary>
    public static void SetCulture(this IConfiguration configuration, string cultureName, bool setCurrentThread)
    {
        var culture = CultureInfo.GetCultureInfo(cultureName ?? configuration.GetValue("Culture", "es-CO"));
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        if (setCurrentThread)
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }
    }

    /// <summary>
    /// El texto del recurso con sus marcadores llenos con los parámetros; null si no existe.
    /// </summary>
    public static string GetString(this ResourceManager resourceManager, string name, params object[] parameters)
    {
        var text = resourceManager.GetString(name);
        return text == null || parameters == null || parameters.Length == 0 ? text : string.Format(text, parameters);
    }

    /// <summary>
    /// Una columna por propiedad (o por clave, si las filas son diccionarios como ExpandoObject)
    /// y una fila por elemento.
    /// </summary>
    public static DataTable ToDataTable(this IEnumerable<dynamic> items)
    {
        var table = new DataTable();
        foreach (object item in items)
        {
            var values = item as IDictionary<string, object>
                ?? item.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(item));
            var row = table.NewRow();
            foreach (var (name, value) in values)
            {
                if (!table.Columns.Contains(name))
                    table.Columns.Add(name, value?.GetType() ?? typeof(object));
                row[name] = value ?? DBNull.Value;
            }
            table.Rows.Add(row);
        }
        return table;
    }
}
