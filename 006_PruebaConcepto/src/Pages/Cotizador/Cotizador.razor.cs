/*
 * Routable component that, once initialized, sends /Cotizador/{Ruta} on to the page path built
 * from "Cotizador" plus the route segment.
 */
using Microsoft.AspNetCore.Components;

namespace PruebaConcepto.Pages.Cotizador
{
    [Route("/Cotizador/{Ruta}")]
    public class Cotizador : ComponentBase
    {
        [Parameter]
        public string Ruta { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        protected override void OnInitialized()
        {
            // No separator is added, so Ruta "X" navigates to the relative path "CotizadorX"
            // without a full page reload.
            NavigationManager.NavigateTo("Cotizador" + Ruta, replace: false, forceLoad: false);
        }
    }
}
