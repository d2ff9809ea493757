/*
 * Hosts the DevExpress document viewer endpoints under this controller's name, handing the
 * injected service unchanged to the base class.
 */
using DevExpress.AspNetCore.Reporting.WebDocumentViewer;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services;

namespace PruebaConcepto.Controllers;

public class CustomWebDocumentViewerController : WebDocumentViewerController {
 public CustomWebDocumentViewerController(IWebDocumentViewerMvcControllerService controllerService) : base(controllerService) { } }
