// Stand-in for DevExpress Blazor (not served here): form and stack layouts, tab pages, popup and context menu as plain HTML.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

/// <summary>A wrapping row of items sized in twelfths; the items take its caption position.</summary>
public class DxFormLayout : ComponentBase
{
    internal const string Row = "display:flex;flex-wrap:wrap;align-items:flex-start;width:100%";

    [Parameter] public string CssClass { get; set; }
    [Parameter] public CaptionPosition CaptionPosition { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddMultipleAttributes(1, Attributes);
        b.AddAttribute(2, "class", CssClass);
        b.AddAttribute(3, "style", Row);
        b.OpenComponent<CascadingValue<DxFormLayout>>(4);
        b.AddComponentParameter(5, "Value", this);
        b.AddComponentParameter(6, "ChildContent", ChildContent);
        b.CloseComponent();
        b.CloseElement();
    }
}

/// <summary>A captioned cell of the layout. Enabled and ReadOnly are taken but not applied: the editors inside take their own.</summary>
public class DxFormLayoutItem : ComponentBase
{
    [CascadingParameter] private DxFormLayout Layout { get; set; }
    [Parameter] public string Caption { get; set; }
    [Parameter] public int? ColSpanSm { get; set; }
    [Parameter] public int? ColSpanMd { get; set; }
    [Parameter] public int? ColSpanLg { get; set; }
    [Parameter] public int? ColSpanXl { get; set; }
    [Parameter] public bool BeginRow { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public CaptionPosition? CaptionPosition { get; set; }
    [Parameter] public RenderFragment<object> Template { get; set; }
    [Parameter] public RenderFragment<object> ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (!Visible) return;
        if (BeginRow)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "style", "flex-basis:100%");
            b.CloseElement();
        }
        var vertical = (CaptionPosition ?? Layout?.CaptionPosition) == Blazor.CaptionPosition.Vertical;
        b.OpenElement(2, "div");
        // The widest span given is used at every screen width, whereas DevExpress picks ColSpanSm,
        // ColSpanMd, ColSpanLg or ColSpanXl by the current breakpoint.
        b.AddAttribute(3, "style", $"box-sizing:border-box;padding:4px;width:{Dx.Percent(ColSpanXl ?? ColSpanLg ?? ColSpanMd ?? ColSpanSm)}"
            + (vertical ? "" : ";display:flex;align-items:center;gap:8px"));
        if (!string.IsNullOrEmpty(Caption))
        {
            b.OpenElement(4, "label");
            b.AddAttribute(5, "style", vertical ? "display:block" : "white-space:nowrap");
            b.AddContent(6, Caption);
            b.CloseElement();
        }
        b.OpenElement(7, "div");
        b.AddAttribute(8, "style", "flex:1;min-width:0");
        b.AddContent(9, (Template ?? ChildContent)?.Invoke(null));
        b.CloseElement();
        b.CloseElement();
    }
}

public class DxFormLayoutGroup : ComponentBase
{
    [Parameter] public string Caption { get; set; }
    /// <summary>
    /// Only ColSpanMd sizes the group here, at every screen width, while DevExpress groups also
    /// take spans for the other breakpoints.
    /// </summary>
    [Parameter] public int? ColSpanMd { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "fieldset");
        b.AddAttribute(1, "style", $"box-sizing:border-box;margin:4px;border:1px solid #ccc;width:calc({Dx.Percent(ColSpanMd)} - 8px)");
        b.OpenElement(2, "legend");
        b.AddContent(3, Caption);
        b.CloseElement();
        b.OpenElement(4, "div");
        b.AddAttribute(5, "style", DxFormLayout.Row);
        b.AddContent(6, ChildContent);
        b.CloseElement();
        b.CloseElement();
    }
}

/// <summary>Tab headers for the visible pages and the active page's content; a page's index counts hidden pages too.</summary>
public class DxFormLayoutTabPages : ComponentBase
{
    [Parameter] public int ActiveTabIndex { get; set; }
    [Parameter] public EventCallback<int> ActiveTabIndexChanged { get; set; }
    [Parameter] public bool BeginRow { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var pages = Dx.Declared(ChildContent).Where(x => x.Type == typeof(DxFormLayoutTabPage)).Select(x => x.Parameters).ToList();
        if (pages.Count == 0)
        {
            b.AddContent(0, ChildContent);
            return;
        }
        var visible = Enumerable.Range(0, pages.Count).Where(i => pages[i].Get("Visible", true)).ToList();
        var active = visible.Contains(ActiveTabIndex) ? ActiveTabIndex : visible.FirstOrDefault(-1);
        b.OpenElement(1, "div");
        b.AddAttribute(2, "style", "flex-basis:100%;padding:4px");
        b.OpenElement(3, "div");
        b.AddAttribute(4, "role", "tablist");
        b.AddAttribute(5, "style", "border-bottom:1px solid #ccc;margin-bottom:4px");
        foreach (var i in visible)
        {
            b.OpenElement(6, "button");
            b.AddAttribute(7, "type", "button");
            b.AddAttribute(8, "style", i == active ? "border:1px solid #ccc;border-bottom-color:#fff;background:#fff;font-weight:bold" : "border:none;background:none");
            b.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ActiveTabIndexChanged.InvokeAsync(ActiveTabIndex = i)));
            b.AddContent(10, pages[i].Get<string>("Caption"));
            b.CloseElement();
        }
        b.CloseElement();
        if (active >= 0)
        {
            b.OpenElement(11, "div");
            b.SetKey(active);
            b.AddAttribute(12, "style", DxFormLayout.Row);
            b.AddContent(13, pages[active].Get<RenderFragment>("ChildContent"));
            b.CloseElement();
        }
        b.CloseElement();
    }
}

/// <summary>Declares a page of DxFormLayoutTabPages, which renders it.</summary>
public class DxFormLayoutTabPage : ComponentBase
{
    [Parameter] public string Caption { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public RenderFragment ChildContent { get; set; }
}

public class DxStackLayout : ComponentBase
{
    /// <summary>
    /// Items always run in a row in this stub, which has no Orientation parameter, unlike the
    /// DevExpress stack layout, which can also stack them vertically.
    /// </summary>
    [Parameter] public RenderFragment Items { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "style", "display:flex;align-items:center;width:100%");
        b.AddContent(2, Items);
        b.CloseElement();
    }
}

public class DxStackLayoutItem : ComponentBase
{
    /// <summary>"5fr" shares the free room, "32px" is fixed; no length takes an equal share.</summary>
    [Parameter] public string Length { get; set; }
    [Parameter] public RenderFragment Template { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "style", "min-width:0;flex:" + (Length == null ? "1 1 0"
            : Length.EndsWith("fr") ? Length[..^2] + " 1 0" : "0 0 " + Length));
        b.AddContent(2, Template);
        b.CloseElement();
    }
}

/// <summary>A dialog over the page while Visible; closing (button, Escape, outside click, or Visible set false) reports VisibleChanged and Closed.</summary>
public class DxPopup : ComponentBase
{
    [Parameter] public string HeaderText { get; set; }
    [Parameter] public string BodyText { get; set; }
    [Parameter] public bool Visible { get; set; }
    [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public string Height { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public string HeaderCssClass { get; set; }
    [Parameter] public string BodyCssClass { get; set; }
    [Parameter] public bool ShowHeader { get; set; } = true;
    [Parameter] public bool CloseOnOutsideClick { get; set; } = true;
    [Parameter] public bool CloseOnEscape { get; set; } = true;
    [Parameter] public EventCallback<PopupClosedEventArgs> Closed { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    private bool shown;

    protected override async Task OnParametersSetAsync()
    {
        if (shown && !Visible)
        {
            shown = false;
            await Closed.InvokeAsync(new PopupClosedEventArgs());
        }
        shown = Visible;
    }

    private async Task Close(PopupCloseReason reason)
    {
        shown = Visible = false;
        await VisibleChanged.InvokeAsync(false);
        await Closed.InvokeAsync(new PopupClosedEventArgs { CloseReason = reason });
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (!Visible) return;
        b.OpenElement(0, "div");
        b.AddAttribute(1, "style", "position:fixed;inset:0;z-index:1050;background:rgba(0,0,0,.3);display:flex;align-items:center;justify-content:center");
        if (CloseOnOutsideClick) b.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close(PopupCloseReason.OutsideClick)));
        b.OpenElement(3, "div");
        b.AddAttribute(4, "class", CssClass);
        b.AddAttribute(5, "tabindex", "-1");
        b.AddAttribute(6, "style", $"background:#fff;border-radius:4px;min-width:300px;max-width:95vw;max-height:90vh;overflow:auto;width:{Width ?? "auto"};height:{Height ?? "auto"}");
        b.AddEventStopPropagationAttribute(7, "onclick", true);
        if (CloseOnEscape) b.AddAttribute(8, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Escape" ? Close(PopupCloseReason.EscapePress) : Task.CompletedTask));
        if (ShowHeader)
        {
            b.OpenElement(9, "div");
            b.AddAttribute(10, "class", HeaderCssClass);
            b.AddAttribute(11, "style", "display:flex;justify-content:space-between;padding:8px 12px;border-bottom:1px solid #ccc;font-weight:bold");
            b.AddContent(12, HeaderText);
            b.OpenElement(13, "button");
            b.AddAttribute(14, "type", "button");
            b.AddAttribute(15, "style", "border:none;background:none");
            b.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close(PopupCloseReason.CloseButtonClick)));
            b.AddContent(17, "×");
            b.CloseElement();
            b.CloseElement();
        }
        b.OpenElement(18, "div");
        b.AddAttribute(19, "class", BodyCssClass);
        b.AddAttribute(20, "style", "padding:12px");
        b.AddContent(21, BodyText);
        b.AddContent(22, ChildContent);
        b.CloseElement();
        b.CloseElement();
        b.CloseElement();
    }
}

/// <summary>A context menu opens through ShowAsync, which nothing here calls, so it renders nothing and HideAsync has nothing to hide.</summary>
public class DxContextMenu : ComponentBase
{
    [Parameter] public RenderFragment Items { get; set; }

    public Task HideAsync() => Task.CompletedTask;
}

public class DxContextMenuItem : ComponentBase
{
    [Parameter] public string Name { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public RenderFragment Items { get; set; }
}
