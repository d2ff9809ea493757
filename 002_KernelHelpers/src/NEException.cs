using System.Net;

namespace Kernel.Helper;

/// <summary>
/// Excepción con el número de proyecto, módulo y error que la originó.
/// </summary>
public class NEException : Exception
{
    public NEException(string message, Exception innerException, int project, int module, int error)
        : base(message, innerException)
    {
        Project = project;
        ModuleNumber = module;
        ErrorNumber = error;
    }

    public int Project { get; }
    public int ModuleNumber { get; }
    public int ErrorNumber { get; }

    /// <summary>
    /// Los mensajes de la excepción y de sus excepciones internas, uno por línea.
    /// </summary>
    public static string GetExceptionMessage(Exception ex)
    {
        var messages = new List<string>();
        for (var current = ex; current != null; current = current.InnerException)
        {
            messages.Add(current is NEException ne
                ? $"{current.Message} ({ne.Project}.{ne.ModuleNumber}.{ne.ErrorNumber})"
                : current.Message);
        }
        return string.Join(Environment.NewLine, messages);
    }

    /// <summary>
    /// El mensaje para una respuesta web: el de la excepción más interna, codificado para HTML.
    /// </summary>
    public static string GetWebExceptionMessage(Exception ex)
    {
        return WebUtility.HtmlEncode(ex?.GetBaseException().Message);
    }
}
