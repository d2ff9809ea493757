/*
 * Renders a fixed loading block with the text Cargando datos... above a small spinner; it has no
 * parameters or state, and EntityTreeView shows it while waiting.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace PruebaConcepto.Components
{
    public class BussyIndicator : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"container-spinner\"><div class=\"spinner-small-text\">Cargando datos...</div>\r\n    <div class=\"spinner-small\"></div></div>");
        }
    }
}
