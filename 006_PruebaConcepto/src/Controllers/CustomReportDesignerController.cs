/*
 * Hosts the DevExpress report designer endpoints under this controller's name, handing the
 * injected service unchanged to the base class.
 */
using DevExpress.AspNetCore.Reporting.ReportDesigner;
using DevExpress.AspNetCore.Reporting.ReportDesigner.Native.Services;

namespace PruebaConcepto.Controllers;

public class CustomReportDesignerController : ReportDesignerController {
 public CustomReportDesignerController(IReportDesignerMvcControllerService controllerService) : base(controllerService) { } }
