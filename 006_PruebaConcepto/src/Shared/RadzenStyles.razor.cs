/*
 * Emits Radzen stylesheet link tags followed by a ThemeLink component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
namespace PruebaConcepto.Shared
{
    public class RadzenStyles : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When UseDefaultStyles is true, the default-base and default sheets and the app's
            // scoped stylesheet are added; the links at sequence 2 are emitted in either case.
            if (UseDefaultStyles)
            {
                builder.AddMarkupContent(0, "<link rel=\"stylesheet\" href=\"_content/Radzen.Blazor/css/default-base.css\">\r\n    <link rel=\"stylesheet\" href=\"_content/Radzen.Blazor/css/default.css\">");
                builder.AddMarkupContent(1, "<link href=\"PruebaConcepto.styles.css\" rel=\"stylesheet\">");
            }
            builder.AddMarkupContent(2, "<link rel=\"stylesheet\" href=\"_content/Radzen.Blazor/css/default-base.css\">\r\n<link rel=\"stylesheet\" href=\"_content/Radzen.Blazor/css/default.css\">\r\n\r\n");
            builder.OpenComponent<ThemeLink>(3);
            builder.CloseComponent();
        }

        /// <summary>
        /// Defaults to true, so the extra links render unless a parent sets it to false.
        /// </summary>
        [Parameter]
        public bool UseDefaultStyles { get; set; } = true;
    }
}
