/*
 * Blazor page for product definitions, reachable with or without a RecordId in the route.
 * SetupData can fetch the product list, picks the product matching RecordId as master record and
 * asks ValvitoService for its workflow id, while a RecordId of zero or less sets WorkflowId to -2.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PruebaConcepto.Models;

namespace PruebaConcepto.Pages.Definiciones
{
    [Route("/DefinicionProductos")]
    [Route("/DefinicionProductos/{RecordId:int}")]
    public partial class DefinicionProductos : PaginaWorkflowBase<DefinicionProductos>
    {

        protected List<EntityInfo> Productos { get; set; }

        #region Overrides
        protected override void MasterRecordChanged()
        {
            Logger.LogTrace("Iniciando medida tiempo");
            // Passing false reuses the list already in Productos instead of fetching it again, and
            // StateHasChanged then re-renders.
            SetupData(false);
            StateHasChanged();
        }

        protected override void SetupData(bool initDataSource)
        {
            if (initDataSource)
            {
                Logger.LogTrace("Obteniendo lista de productos. IsValid={isValid}", Productos != null);
                Productos = ValvitoService.GetProductos();
            }

            if (RecordId > 0)
            {
                Logger.LogTrace("SetupData; RecordId={RecordId}", RecordId);
                // Productos must already be loaded by an earlier call with initDataSource true,
                // and when no product matches RecordId, FirstOrDefault passes null.
                SetMasterRecord(Productos.FirstOrDefault(x => x.RecordId == RecordId));
                WorkflowId = ValvitoService.GetWorkflowId(MasterRecord);
            }
            else WorkflowId = -2;
        }
        #endregion

        #region Copiar
        protected void CopiarProducto()
        {

        }

        #endregion
    }
}
