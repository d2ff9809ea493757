/*
 * Quote page that picks a package as the master record, loads its workflows and product plans, and
 * then requests parameter definitions. SetupData loads the packages and, on a second pass with a
 * RecordId, sets the master record and reloads workflows. MasterRecordChanged fills the plans and
 * picks a default workflow. GetDefinicionParametros collects product, plan and workflow ids and
 * marks the process started.
 */
using System.Collections.Generic;
using System.Linq;
using static Kernel.Helpers.Helpers;
using Microsoft.Extensions.Logging;
using PruebaConcepto.Models;
using PruebaConcepto.Services;

namespace PruebaConcepto.Pages.Cotizador;

public partial class CotizadorPaquetes : ProcesosBase<CotizadorPaquetes>
{
    //------------------------------
    #region ATRIBUTOS PRIVADOS
    //------------------------------
    private EntityInfo _workflow;

    //------------------------------
    #region PROPIEDADES
    //------------------------------
    public EntityInfo Workflow
    {
        get => _workflow;
        set
        {
            if (_workflow != value)
            {
                Logger.LogTrace("CotizadorPaquetes.Workflow changed from {oldValue} to {newValue}", _workflow, value);
                _workflow = value;
                // Keeps WorkflowId in step with the selection; a null workflow resets it to 0.
                WorkflowId = _workflow?.RecordId ?? 0;

            }
        }
    }

    protected List<EntityInfo> Paquetes { get; set; }
    protected List<EntityInfo> Workflows { get; set; }

    protected List<ProductoPlan> ProductosPlanes { get; set; }
    protected List<PlanInfo> PlanInfos { get; set; }
    /// <summary>
    /// Parameters can be requested only once a package and a workflow are chosen, and only until
    /// GetDefinicionParametros sets Started.
    /// </summary>
    protected bool CanProcessParameters => MasterRecord != null && Workflow != null && !Started;

    //------------------------------
    #region CONSTRUCTOR
    //------------------------------
    public CotizadorPaquetes() :base(1, "Cotización")
    {
    }

    protected override void MasterRecordChanged()
    {
        GetWorkflows(updateRecords: false);
        ProductosPlanes = ValvitoService.GetProductosPlanes(MasterRecord.RecordId);
        PlanInfos = [];
        foreach (ProductoPlan item in ProductosPlanes)
        {
            List<PlanInfo> lstPlanInfo = item.PlanInfos;
            // A product with exactly one plan uses that plan. Zero or several plans give a
            // placeholder with Id 0, so PlanInfos stays index-aligned with ProductosPlanes.
            PlanInfo planInfo = lstPlanInfo.Count == 1 ? lstPlanInfo.FirstOrDefault() : new PlanInfo(Id: 0);
            PlanInfos.Add(planInfo);
        }
        // Defaults to the first workflow returned, or null when there is none.
        Workflow = Workflows.FirstOrDefault();
        Logger.LogInformation("Saliendo de MasterRecordChanged");
    }

    protected override void SetupData(bool initDataSource)
    {
        if (initDataSource)
        {
            Paquetes = ValvitoService.GetPaquetes();
        }

        // segunda pasada cuando se recibe el id por parametros
        if (RecordId > 0)
        {
            Logger.LogTrace("SetupData; RecordId={RecordId}; WorkflowId={WorkflowId}", RecordId, WorkflowId);
            // If no package matches RecordId, FirstOrDefault passes null to SetMasterRecord.
            SetMasterRecord(Paquetes.FirstOrDefault(x => x.RecordId == RecordId));
            GetWorkflows(true);
        }
    }

    private void GetWorkflows(bool updateRecords)
    {
        Workflows = ValvitoService.GetWorkflows(MasterRecord, WorkflowId);
        // Because | binds tighter than &&, this means WorkflowId > 0 && (no workflow held yet, or
        // updateRecords). With WorkflowId 0, nothing is replaced.
        if (WorkflowId > 0 && _workflow == null | updateRecords)
        {
            // The field is set before the property, so the setter sees no change: nothing is
            // logged and WorkflowId is kept even when no match is found.
            _workflow = Workflows.FirstOrDefault(x => x.RecordId == WorkflowId);
            Workflow = _workflow;
        }
    }

    protected void GetDefinicionParametros()
    {
        NEStopwatch sw = NEStopwatch.StartNew();
        List<int> lstProductId = [.. ProductosPlanes.Select(x => x.ProductoId)];
        List<int> lstPlanIds = [.. PlanInfos.Select(x => x.PlanId)];
        List<int> lstWorkflowIds = [];
        // For a negative WorkflowId, every workflow from the extended query is used except the
        // first one in Workflows that has a positive RecordId.
        if (WorkflowId<0)
        {
            EntityInfo workflowPaquete = Workflows.FirstOrDefault(x => x.RecordId > 0);
            List<EntityInfo> lstWorkflows = ValvitoService.GetWorkflows(MasterRecord, WorkflowId, true);
            if (workflowPaquete != null)
            {
                lstWorkflows = [.. lstWorkflows.Where(x => x.RecordId != workflowPaquete.RecordId)];
            }
            lstWorkflowIds = [.. lstWorkflows.Select(x => x.RecordId)];
        }
        else
        {
            lstWorkflowIds = [WorkflowId];
        }
        GetDefinicionParametros(MasterRecord.RecordId, lstProductId, lstPlanIds, lstWorkflowIds);
        Started = true;
    }
#endregion CONSTRUCTOR
#endregion PROPIEDADES
#endregion ATRIBUTOS PRIVADOS
}
