using System.Dynamic;
using System.Globalization;
using System.Text.RegularExpressions;
using Modelos;
using PruebaConcepto.Models;

namespace PruebaConcepto.Helpers
{
    public static class ParametrosHelper
    {
        /// <summary>
        /// Parametros a mostrar en el panel de edición del Step Actual.
        /// </summary>
        /// <param name="paso"></param>
        /// <returns></returns>
        public static Func<ParametroInfoEx, bool> GetParametrosMostrar(this DefinicionParametroInfoEx paso)
        {
            // && binds tighter than ||: a processed step shows output parameters marked for
            // presentation, and an unprocessed step shows its input parameters.
            return x => x.Presentacion && x.Salida && paso.IsProcessed || x.Entrada && !paso.IsProcessed;
        }
        /// <summary>
        /// Parametros a mostrar en el panel de edición del Step Actual.
        /// </summary>
        /// <param name="parametros"></param>
        /// <param name="paso"></param>
        /// <returns></returns>
        public static IEnumerable<ParametroInfoEx> GetParametrosMostrar(this ListaParametros? parametros, DefinicionParametroInfoEx paso)
        {
            return parametros.Where(GetParametrosMostrar(paso));
        }
        public static string GetItemFormato(ParametroInfoEx? item)
        {
            // Every non-currency item returns its format unchanged; a null item also enters this
            // branch and gives null.
            if (item?.Tipo != Tipo.Moneda)
            {
                return item?.Formato;
            }
            string? itemFormat = item.Formato;
            // A COP definition forces "C0" before the checks below, so none of them can replace
            // it.
            if (item.DefinicionParametro.Contains("COP"))
            {
                itemFormat = "C0";
                SetCultureInfo("es");
            }
            if (itemFormat == "#,##")
            {
                itemFormat = "n0";
            }
            if (itemFormat == "#.00%")
            {
                itemFormat = "p2";
            }
            if (string.IsNullOrEmpty(itemFormat))
            {
                itemFormat = "n0";
            }
            if (itemFormat == "N0")
            {
                itemFormat = "n0";
            }
            item.Formato = itemFormat;
            return itemFormat;
        }
        public static void SetCultureInfo(string currentCulture)
        {
            // This only compares the culture names and discards the result; the current culture is
            // never changed.
            _ = currentCulture != CultureInfo.CurrentCulture.Name;
        }
        public static IDictionary<string, object?> CreateItem(this IDictionary<string, object?> newValues)
        {
            // The copy is an ExpandoObject, so a duplicate key in the source makes Add throw.
            IDictionary<string, object?> previousValues = new ExpandoObject();
            foreach (KeyValuePair<string, object?> value in newValues)
            {
                previousValues.Add(value.Key, value.Value);
            }
            return previousValues;
        }
        public static string? RemoveSpecialCharacteres(this string source)
        {
            if (string.IsNullOrEmpty(source)) return source;

            var temp = source.Replace(" de ", "").Replace(" a ", "");
            temp = Regex.Replace(temp, @"[^0-9a-zA-Z]+", "", RegexOptions.Compiled);

            // TrimStart removes every leading digit, so "11abc" and "12abc" both become "abc".
            if (temp.Length > 0 && (temp[0] >= 48) && (temp[0] <= 57)) //Si el primer carácter es un número.
            {
                temp = temp.TrimStart("0123456789".ToCharArray());
            }

            return temp;
        }
    }
}
