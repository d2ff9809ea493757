// Stand-in for DevExpress Reporting (not served here): report classes as plain objects, a viewer showing the report's data as HTML, and plain controller bases.
using System.Text.Json;
using DevExpress.AspNetCore.Reporting.QueryBuilder.Native.Services;
using DevExpress.AspNetCore.Reporting.ReportDesigner.Native.Services;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services;
using DevExpress.XtraReports.UI;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DevExpress.XtraReports.UI
{
    public class XRControl { public string Name { get; set; } }
    public class Band : XRControl { }
    public class TopMarginBand : Band { }
    public class BottomMarginBand : Band { }
    public class ReportHeaderBand : Band { }
    public class DetailBand : Band { }
    public class DetailReportBand : Band { }
    public class SubBand : Band { }
    public class GroupHeaderBand : Band { }
    public class GroupFooterBand : Band { }
    public class VerticalHeaderBand : Band { }
    public class VerticalDetailBand : Band { }
    public class XRLabel : XRControl { }
    public class XRPictureBox : XRControl { }
    public class XRRichText : XRControl { }
    public class XRTable : XRControl { }
    public class XRTableRow : XRControl { }
    public class XRTableCell : XRControl { }
    public class XRControlStyle { public string Name { get; set; } }

    /// <summary>A report: its layout is not rendered here; DxDocumentViewer shows its data.</summary>
    public class XtraReport : Band
    {
        /// <summary>
        /// This is a plain value that nothing here reads; in DevExpress, setting XmlDataPath binds
        /// the report to the data in that XML file.
        /// </summary>
        public virtual string XmlDataPath { get; set; }
        protected virtual void AdjustDataSource() { }
        protected virtual object SetDataSource(object dataSource) => dataSource;
    }
}

namespace DevExpress.XtraReports
{
    /// <summary>Creates the named bands, controls, data sources and styles of a report's layout resource on request.</summary>
    public class ReportInitializer(XtraReport report, string resourceName)
    {
        public XtraReport Report { get; } = report;
        public string ResourceName { get; } = resourceName;
        public T GetControl<T>(string name) where T : XRControl, new() => new() { Name = name };
        public T GetDataSource<T>(string name) where T : DataAccess.Json.JsonDataSource, new() => new() { Name = name };
        public XRControlStyle GetStyle(string name) => new() { Name = name };
    }
}

namespace DevExpress.DataAccess.Json
{
    public class JsonDataSource { public string Name { get; set; } }
}

namespace DevExpress.Blazor.Reporting
{
    /// <summary>
    /// Shows the report's name and the data the program wrote for it, &lt;ReportName&gt;.json in the processes folder
    /// (setting "Procesos", else &lt;content root&gt;/Procesos, as ValvitoService.GetRutaArchivosProcesos), as nested tables.
    /// </summary>
    public class DxDocumentViewer : ComponentBase
    {
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private IWebHostEnvironment Environment { get; set; }
        [Parameter] public string ReportName { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private JsonElement? data;

        /// <summary>
        /// The file is read again each time the parameters are set, and its JSON is shown as it
        /// stands; the DevExpress viewer instead builds the report's document and shows its pages.
        /// </summary>
        protected override void OnParametersSet()
        {
            var folder = Configuration.GetValue("Procesos", Path.Combine(Environment.ContentRootPath, "Procesos"));
            var file = Path.Combine(folder, ReportName + ".json");
            data = File.Exists(file) ? JsonDocument.Parse(File.ReadAllText(file)).RootElement : null;
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "style", $"overflow:auto;width:{Width};height:{Height}");
            b.OpenElement(2, "h4");
            b.AddContent(3, ReportName);
            b.CloseElement();
            if (data is { } root) Show(b, root);
            else b.AddMarkupContent(4, "<p>Sin datos para el reporte.</p>");
            b.CloseElement();
        }

        /// <summary>An object is a table of its properties, a list of objects a table with a row each, other lists a list.</summary>
        private static void Show(RenderTreeBuilder b, JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Array && e.GetArrayLength() > 0 && e.EnumerateArray().All(x => x.ValueKind == JsonValueKind.Object))
            {
                var names = e.EnumerateArray().SelectMany(x => x.EnumerateObject().Select(p => p.Name)).Distinct().ToList();
                b.OpenElement(0, "table");
                b.AddAttribute(1, "style", "border-collapse:collapse");
                b.OpenElement(2, "tr");
                foreach (var name in names) Cell(b, "th", name, null);
                b.CloseElement();
                foreach (var row in e.EnumerateArray())
                {
                    b.OpenElement(3, "tr");
                    foreach (var name in names) Cell(b, "td", null, row.TryGetProperty(name, out var v) ? v : null);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            else if (e.ValueKind == JsonValueKind.Object)
            {
                b.OpenElement(4, "table");
                b.AddAttribute(5, "style", "border-collapse:collapse");
                foreach (var p in e.EnumerateObject())
                {
                    b.OpenElement(6, "tr");
                    Cell(b, "th", p.Name, null);
                    Cell(b, "td", null, p.Value);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            else if (e.ValueKind == JsonValueKind.Array)
            {
                b.OpenElement(7, "ul");
                foreach (var x in e.EnumerateArray())
                {
                    b.OpenElement(8, "li");
                    Show(b, x);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            else b.AddContent(9, e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString());
        }

        private static void Cell(RenderTreeBuilder b, string tag, string text, JsonElement? value)
        {
            b.OpenElement(0, tag);
            b.AddAttribute(1, "style", "border:1px solid #ccc;padding:2px 6px;text-align:left;vertical-align:top");
            b.AddContent(2, text);
            if (value is { } v) Show(b, v);
            b.CloseElement();
        }
    }

    public class DxDocumentViewerTabPanelSettings : ComponentBase
    {
        [Parameter] public int Width { get; set; }
    }

    public static class ReportingServiceCollectionExtensions
    {
        /// <summary>Registers the services the reporting controllers take.</summary>
        public static IServiceCollection AddDevExpressBlazorReporting(this IServiceCollection services) => services
            .AddSingleton<IWebDocumentViewerMvcControllerService, ControllerService>()
            .AddSingleton<IReportDesignerMvcControllerService, ControllerService>()
            .AddSingleton<IQueryBuilderMvcControllerService, ControllerService>();

        private sealed class ControllerService : IWebDocumentViewerMvcControllerService, IReportDesignerMvcControllerService, IQueryBuilderMvcControllerService { }
    }
}

namespace DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services { public interface IWebDocumentViewerMvcControllerService { } }
namespace DevExpress.AspNetCore.Reporting.ReportDesigner.Native.Services { public interface IReportDesignerMvcControllerService { } }
namespace DevExpress.AspNetCore.Reporting.QueryBuilder.Native.Services { public interface IQueryBuilderMvcControllerService { } }

namespace DevExpress.AspNetCore.Reporting.WebDocumentViewer
{
    /// <summary>The client-side document viewer's endpoint; its report rendering is not served here (501).</summary>
    [Microsoft.AspNetCore.Mvc.Route("DXXRDV")]
    public abstract class WebDocumentViewerController(IWebDocumentViewerMvcControllerService controllerService) : ControllerBase
    {
        protected IWebDocumentViewerMvcControllerService ControllerService { get; } = controllerService;

        [HttpGet, HttpPost]
        public virtual IActionResult Invoke() => StatusCode(StatusCodes.Status501NotImplemented);
    }
}

namespace DevExpress.AspNetCore.Reporting.ReportDesigner
{
    /// <summary>The report designer's endpoint; the designer is not served here (501).</summary>
    [Microsoft.AspNetCore.Mvc.Route("DXXRD")]
    public abstract class ReportDesignerController(IReportDesignerMvcControllerService controllerService) : ControllerBase
    {
        protected IReportDesignerMvcControllerService ControllerService { get; } = controllerService;

        [HttpGet, HttpPost]
        public virtual IActionResult Invoke() => StatusCode(StatusCodes.Status501NotImplemented);
    }
}

namespace DevExpress.AspNetCore.Reporting.QueryBuilder
{
    /// <summary>The query builder's endpoint; the query builder is not served here (501).</summary>
    [Microsoft.AspNetCore.Mvc.Route("DXQB")]
    public abstract class QueryBuilderController(IQueryBuilderMvcControllerService controllerService) : ControllerBase
    {
        protected IQueryBuilderMvcControllerService ControllerService { get; } = controllerService;

        [HttpGet, HttpPost]
        public virtual IActionResult Invoke() => StatusCode(StatusCodes.Status501NotImplemented);
    }
}
