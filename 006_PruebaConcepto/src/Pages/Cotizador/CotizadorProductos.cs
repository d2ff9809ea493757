using static Kernel.Helpers.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using PruebaConcepto.Components;
using PruebaConcepto.Components.Cotizador;
using PruebaConcepto.Components.Reportes;
using PruebaConcepto.Models;
using PruebaConcepto.Services;
using System.Collections.Generic;
using System.Linq;

namespace PruebaConcepto.Pages.Cotizador
{
    [Route("/CotizadorProductos")]
    public partial class CotizadorProductos : ProcesosBase<CotizadorProductos>
	{
		private EntityInfo _plan;
		/// <summary>
		/// Setting the same value does nothing. A new plan turns on the busy indicator, takes
		/// RecordId from MasterRecord (0 when there is none) and enables the start button; a null
		/// plan disables it.
		/// </summary>
		public EntityInfo Plan
		{
			get => _plan;
			set
			{
				if (_plan != value)
				{
					Logger.LogTrace("CotizadorProductos.Plan changed from {oldValue} to {newValue}",
						_plan, value);

					_plan = value;
					IsBussy = true;
                    RecordId = MasterRecord?.RecordId ?? 0;
                    CanProcessParameters = value != null;
				}
			}
		}

		protected List<EntityInfo> Productos { get; set; }
		protected List<EntityInfo> Planes { get; set; }

		[Inject]
		public NavigationManager NavigationManager { get; set; }

		protected bool CanProcessParameters { get; set; }

		public CotizadorProductos() : base(1, "Cotización")
        {
        }

		protected override void SetupData(bool initDataSource)
		{
			if (initDataSource)
			{
				Logger.LogTrace("Obteniendo lista de productos");
				Productos = ValvitoService
					.GetProductos();

				Planes = null;
			}

			if (RecordId > 0)
			{
				Logger.LogTrace("SetupData; RecordId={RecordId}", RecordId);

				// When no product has this RecordId, MasterRecord is given null, and the lines
				// that follow then read MasterRecord.RecordId.
				SetMasterRecord(Productos.FirstOrDefault(x => x.RecordId == RecordId));
                
                WorkflowId = ValvitoService.GetWorkflowId(MasterRecord);
				
				Planes = ValvitoService.GetPlanes(MasterRecord.RecordId);
				// The plan is picked automatically only when the product has exactly one plan;
				// otherwise the user must choose one.
				Plan = Planes?.Count == 1 ? Planes?.FirstOrDefault() : null;
			}
			else
			{
				// With no product chosen, WorkflowId is set to -2 and there is no plan to choose.
				WorkflowId = -2;
				Planes = null;
				Plan = null;
			}
		}

		protected void GetDefinicionParametros()
        {
			// Indicamos que el proceso ha iniciado
            Started = true;
            // Disabling the button before the call keeps a second click from starting the process
            // twice.
            CanProcessParameters = false;

			GetDefinicionParametros(-1,
				[ MasterRecord.RecordId ],
				[ Plan.RecordId ],
				[ WorkflowId ]);
        }

	}
}
