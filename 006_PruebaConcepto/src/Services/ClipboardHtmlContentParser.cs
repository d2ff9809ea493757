/*
 * Turns clipboard HTML into rows of cell text by loading it into an AngleSharp document and
 * reading its first table element.
 */
using AngleSharp;
using AngleSharp.Dom;
namespace PruebaConcepto.Services
{
    public class ClipboardHtmlContentParser : IClipboardContentParser
    {
        public async Task<IList<string[]>> GetRows(string input)
        {
            var context = BrowsingContext.New(Configuration.Default);
            var document = await context.OpenAsync(reg => reg.Content(input));
            var table = document.QuerySelector<AngleSharp.Html.Dom.IHtmlTableElement>("table");
            // Rows covers header, body and footer rows, and Cells includes both th and td cells.
            return table.Rows.Select(x => x.Cells.Select(y => y.TextContent).ToArray()).ToList();
        }
        public string ValidMimeType { get; } = "text/html";

    }
}
