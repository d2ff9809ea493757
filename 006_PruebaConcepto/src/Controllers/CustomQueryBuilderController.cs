/*
 * Hosts the DevExpress query builder endpoints under this controller's name, handing the injected
 * service unchanged to the base class.
 */
using DevExpress.AspNetCore.Reporting.QueryBuilder;
using DevExpress.AspNetCore.Reporting.QueryBuilder.Native.Services;

namespace PruebaConcepto.Controllers;

public class CustomQueryBuilderController : QueryBuilderController {
 public CustomQueryBuilderController(IQueryBuilderMvcControllerService controllerService) : base(controllerService) { } }
