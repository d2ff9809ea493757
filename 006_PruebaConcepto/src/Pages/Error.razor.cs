using Microsoft.AspNetCore.Components;

namespace PruebaConcepto.Pages
{
    [Route("/error")]
    public partial class Error : ComponentBase
    {
    }
}
