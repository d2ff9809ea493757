/*
 * Wraps child content in a span, registers that span with a JavaScript clipboard listener after
 * the first render, and forwards pasted items to OnContentPasted. JavaScript calls back through
 * the DotNetObjectReference created in OnAfterRenderAsync, invoking RaisePasteEvent by its Pasted
 * name, and Dispose releases that reference. A DevExpress context menu with a Paste entry is
 * rendered next to the span.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PruebaConcepto.Components
{
    public class PasteAwareComponent : ComponentBase, IDisposable
    {
        [Inject]
        private IJSRuntime runtime { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public EventCallback<IEnumerable<IDictionary<string, string>>> OnContentPasted { get; set; }

        ElementReference _reference;


        DotNetObjectReference<PasteAwareComponent> _objectReference;
        private DxContextMenu ContextMenu;

        /// <summary>
        /// JavaScript calls this under the name Pasted. Each item maps string keys to string
        /// values, and the sequence is handed to the callback as received.
        /// </summary>
        [JSInvokable("Pasted")]
        public async void RaisePasteEvent(IEnumerable<IDictionary<string, string>> items)
        {
            await OnContentPasted.InvokeAsync(items);
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // The span reference is only captured during render, so registration waits until after
            // the first render, when _reference points to the element. It happens once per
            // instance.
            if (firstRender)
            {
                _objectReference = DotNetObjectReference.Create(this);
                await runtime.InvokeVoidAsync("BlazorClipboadInterop.ListeningForPasteEvents", _reference, _objectReference);
            }
        }

        private void OnContextMenu(MouseEventArgs e)
        {
        }
        void OnItemClick(ContextMenuItemClickEventArgs args)
        {
            // Only the Paste item hides the menu, but every click requests a re-render through the
            // component's dispatcher.
            if (args.ItemInfo.Name == "Paste")
                ContextMenu.HideAsync();
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            // Disposing the reference means JavaScript can no longer call into this instance
            // through it.
            _objectReference?.Dispose();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, OnContextMenu));
            builder.AddElementReferenceCapture(2, value => _reference = value);
            builder.AddContent(3, ChildContent);
            builder.CloseElement();

            builder.OpenComponent<DxContextMenu>(5);
            builder.AddComponentParameter(6, "Items", (RenderFragment)(itemsBuilder =>
            {
                itemsBuilder.OpenComponent<DxContextMenuItem>(7);
                itemsBuilder.AddComponentParameter(8, "Name", "Paste");
                itemsBuilder.AddComponentParameter(9, "Text", "Pegado");
                itemsBuilder.AddComponentParameter(10, "Items", (RenderFragment)(subItemsBuilder =>
                {
                    subItemsBuilder.OpenComponent<DxContextMenuItem>(11);
                    subItemsBuilder.AddComponentParameter(12, "Text", "Pegar");
                    subItemsBuilder.CloseComponent();
                }));
                itemsBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(13, value => ContextMenu = (DxContextMenu)value);
            builder.CloseComponent();
        }
    }
}
