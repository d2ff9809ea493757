namespace PruebaConcepto.Services
{
    /// <summary>
    /// Convierte el contenido del portapapeles de un tipo MIME en filas de celdas.
    /// </summary>
    public interface IClipboardContentParser
    {
        Task<IList<string[]>> GetRows(string input);

        string ValidMimeType { get; }

        bool CanParse(string mimeType) => string.Equals(mimeType, ValidMimeType, StringComparison.OrdinalIgnoreCase);
    }
}
