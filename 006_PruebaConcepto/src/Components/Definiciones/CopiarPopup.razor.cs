/*
 * Collects a name and description for copying the record given by Entity and RecordId, and reports
 * back through the two-way bound ShowPopup and Copied parameters. Copiar asks ValvitoService to
 * make the copy and changes state only when that call returns true. The parent learns of the copy
 * only when the popup closes, because PopupClosed is where both change callbacks are raised.
 */
using Microsoft.AspNetCore.Components;
using PruebaConcepto.Models;

namespace PruebaConcepto.Components.Definiciones
{
    public partial class CopiarPopup : ComponentBase<CopiarPopup>
    {
        [Parameter]
        public int RecordId { get; set; }
        [Parameter]
        public string Origen { get; set; }
        [Parameter]
        public Entity Entity { get; set; }
        [Parameter]
        public bool ShowPopup { get; set; } = false;
        [Parameter]
        public EventCallback<bool> ShowPopupChanged { get; set; }
        [Parameter]
        public bool Copied { get; set; } = false;
        [Parameter]
        public EventCallback<bool> CopiedChanged { get; set; }

        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Lower-case text of Entity's ToString result.
        /// </summary>
        protected string Tipo => Entity.ToString().ToLower();

        protected void Copiar() // Copiar
        {
            try
            {
                Logger.LogTrace("CopiarPaquete. RecordId={RecordId}; Nombre={Nombre}; Descripcion={Descripcion}", RecordId, Nombre, Descripcion);
                // A false result leaves the typed values and the open popup unchanged, so the user
                // can retry.
                if (ValvitoService.CopiarEntity(Entity, RecordId, Nombre, Descripcion))
                {
                    Nombre = string.Empty;
                    Descripcion = string.Empty;
                    Copied = true;
                    ShowPopup = false;
                    InvokeAsync(StateHasChanged); // Refresca la vista
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ProcessError(ex.Message, "Error en el proceso");
            }
        }

        private async Task PopupClosed(DevExpress.Blazor.PopupClosedEventArgs args)
        {
            ShowPopup = false;
            Nombre = string.Empty;
            Descripcion = string.Empty;
            // Copied is read before the callbacks run, so CopiedChanged gets the value held when
            // closing began, even if the parent re-renders during ShowPopupChanged.
            bool copied = Copied;
            await ShowPopupChanged.InvokeAsync(ShowPopup);
            await CopiedChanged.InvokeAsync(copied);
        }

        private void PopupClosing(DevExpress.Blazor.PopupClosingEventArgs args)
        {
            // Clicks outside the popup are cancelled, so only other close reasons close it.
            if (args.CloseReason == DevExpress.Blazor.PopupCloseReason.OutsideClick)
            {
                args.Cancel = true;
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        protected override void RefreshData(bool stateHasChanged)
        {
        }
    }
}
