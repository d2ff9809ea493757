// Stand-in for DevExpress Blazor (not served here): button and data editors as plain HTML inputs.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

public class DxButton : ComponentBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public string IconCssClass { get; set; }
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public bool SubmitFormOnClick { get; set; }
    [Parameter] public ButtonRenderStyle RenderStyle { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> Click { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (!Visible) return;
        b.OpenElement(0, "button");
        b.AddMultipleAttributes(1, Attributes);
        b.AddAttribute(2, "type", SubmitFormOnClick ? "submit" : "button");
        // Every render style other than Primary gets the secondary look in this stub, whereas
        // DevExpress styles each ButtonRenderStyle value, such as Danger or Link, in its own way.
        b.AddAttribute(3, "class", RenderStyle == ButtonRenderStyle.Primary ? "btn btn-primary" : "btn btn-secondary");
        b.AddAttribute(4, "title", Title);
        b.AddAttribute(5, "disabled", !Enabled);
        b.AddAttribute(6, "onclick", Click);
        if (IconCssClass != null)
        {
            b.OpenElement(7, "span");
            b.AddAttribute(8, "class", IconCssClass);
            b.CloseElement();
        }
        b.AddContent(9, Text);
        b.CloseElement();
    }
}

/// <summary>What the editors share: an input or select that reports its text on change.</summary>
public abstract class DxEditorBase : ComponentBase
{
    [Parameter] public string NullText { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    /// <summary>
    /// No clear button is drawn whatever this mode says, unlike DevExpress editors, which can show
    /// one.
    /// </summary>
    [Parameter] public DataEditorClearButtonDisplayMode ClearButtonDisplayMode { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    protected abstract Task Changed(string text);

    protected void Input(RenderTreeBuilder b, string tag, string type, string value, string pattern = null, int? rows = null)
    {
        b.OpenElement(0, tag);
        b.AddMultipleAttributes(1, Attributes);
        b.AddAttribute(2, "type", type);
        b.AddAttribute(3, "value", value);
        b.AddAttribute(4, "placeholder", NullText);
        b.AddAttribute(5, "readonly", ReadOnly);
        b.AddAttribute(6, "pattern", pattern);
        b.AddAttribute(7, "rows", rows);
        b.AddAttribute(8, "step", type == "number" ? "any" : null);
        b.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Changed(e.Value?.ToString())));
        b.CloseElement();
    }
}

public class DxTextBox : DxEditorBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public EventCallback<string> TextChanged { get; set; }
    [Parameter] public Expression<Func<string>> TextExpression { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b) => Input(b, "input", "text", Text);

    protected override Task Changed(string text) => TextChanged.InvokeAsync(Text = text);
}

public class DxMemo : DxTextBox
{
    [Parameter] public int Rows { get; set; } = 3;

    protected override void BuildRenderTree(RenderTreeBuilder b) => Input(b, "textarea", null, Text, rows: Rows);
}

/// <summary>An editor of one typed value, set from the input's text.</summary>
public abstract class DxValueEditor<T> : DxEditorBase
{
    protected abstract T Current { get; set; }
    protected abstract EventCallback<T> CurrentChanged { get; }

    protected override Task Changed(string text)
    {
        // Unreadable text, or no text for a type that can't be null, leaves the value as it is.
        var value = Dx.Parse(text, typeof(T));
        if (value is null ? default(T) != null : value is not T) return Task.CompletedTask;
        return CurrentChanged.InvokeAsync(Current = (T)value);
    }
}

public class DxSpinEdit<T> : DxValueEditor<T>
{
    [Parameter] public T Value { get; set; }
    [Parameter] public EventCallback<T> ValueChanged { get; set; }
    [Parameter] public Expression<Func<T>> ValueExpression { get; set; }
    /// <summary>
    /// Mask, NumericMask, DisplayFormat, ShowSpinButtons and AllowNull are taken but unused, so the
    /// value shows as a plain browser number input, unlike DevExpress, which applies the mask and
    /// display format.
    /// </summary>
    [Parameter] public string Mask { get; set; }
    [Parameter] public string NumericMask { get; set; }
    [Parameter] public string DisplayFormat { get; set; }
    [Parameter] public bool ShowSpinButtons { get; set; } = true;
    [Parameter] public bool AllowNull { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override T Current { get => Value; set => Value = value; }
    protected override EventCallback<T> CurrentChanged => ValueChanged;

    protected override void BuildRenderTree(RenderTreeBuilder b) => Input(b, "input", "number", Dx.Text(Value));
}

public class DxNumericMaskProperties : ComponentBase
{
    [Parameter] public System.Globalization.CultureInfo Culture { get; set; }
}

public class DxMaskedInput<T> : DxValueEditor<T>
{
    [Parameter] public T Value { get; set; }
    [Parameter] public EventCallback<T> ValueChanged { get; set; }
    [Parameter] public Expression<Func<T>> ValueExpression { get; set; }
    [Parameter] public string Mask { get; set; }
    [Parameter] public MaskMode MaskMode { get; set; }

    protected override T Current { get => Value; set => Value = value; }
    protected override EventCallback<T> CurrentChanged => ValueChanged;

    /// <summary>
    /// The mask only becomes an HTML pattern, a regular expression the browser checks without
    /// limiting what is typed, and MaskMode is ignored, whereas DevExpress enforces its own mask
    /// syntax while typing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder b) => Input(b, "input", "text", Dx.Text(Value), string.IsNullOrEmpty(Mask) ? null : Mask);
}

public class DxDateEdit<T> : DxValueEditor<T>
{
    [Parameter] public T Date { get; set; }
    [Parameter] public EventCallback<T> DateChanged { get; set; }
    [Parameter] public Expression<Func<T>> DateExpression { get; set; }
    [Parameter] public string Format { get; set; }
    [Parameter] public string DisplayFormat { get; set; }

    protected override T Current { get => Date; set => Date = value; }
    protected override EventCallback<T> CurrentChanged => DateChanged;

    protected override void BuildRenderTree(RenderTreeBuilder b) => Input(b, "input", "date", Dx.Text(Date));
}

public class DxCheckBox<T> : ComponentBase
{
    [Parameter] public T Checked { get; set; }
    [Parameter] public EventCallback<T> CheckedChanged { get; set; }
    [Parameter] public Expression<Func<T>> CheckedExpression { get; set; }
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public CheckBoxContentAlignment LabelPosition { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "label");
        b.AddMultipleAttributes(1, Attributes);
        if (LabelPosition == CheckBoxContentAlignment.Left) b.AddContent(2, ChildContent);
        b.OpenElement(3, "input");
        b.AddAttribute(4, "type", "checkbox");
        // Only a value of true shows as checked, so null shows unchecked rather than indeterminate
        // as in DevExpress, and a change always reports true or false.
        b.AddAttribute(5, "checked", Checked is true);
        b.AddAttribute(6, "disabled", !Enabled);
        b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => CheckedChanged.InvokeAsync(Checked = (T)(object)(e.Value is true))));
        b.CloseElement();
        if (LabelPosition != CheckBoxContentAlignment.Left) b.AddContent(8, ChildContent);
        b.CloseElement();
    }
}

/// <summary>A select over Data showing TextFieldName; the chosen item (or its ValueFieldName) is the value.</summary>
public class DxComboBox<TData, TValue> : DxEditorBase
{
    [Parameter] public IEnumerable<TData> Data { get; set; }
    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
    [Parameter] public string TextFieldName { get; set; }
    [Parameter] public string ValueFieldName { get; set; }
    /// <summary>
    /// FilteringMode is taken but the select offers no typed search, unlike the DevExpress combo
    /// box.
    /// </summary>
    [Parameter] public DataGridFilteringMode FilteringMode { get; set; }

    private List<TData> items = [];

    private TValue ValueOf(TData item) => Dx.Field(item, ValueFieldName) is TValue v ? v : item is TValue i ? i : default;

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        items = Data?.ToList() ?? [];
        b.OpenElement(0, "select");
        b.AddMultipleAttributes(1, Attributes);
        b.AddAttribute(2, "disabled", ReadOnly);
        b.AddAttribute(3, "value", items.FindIndex(x => Equals(ValueOf(x), Value)).ToString());
        b.AddAttribute(4, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Changed(e.Value?.ToString())));
        b.OpenElement(5, "option");
        b.AddAttribute(6, "value", "-1");
        b.AddContent(7, NullText);
        b.CloseElement();
        for (var i = 0; i < items.Count; i++)
        {
            b.OpenElement(8, "option");
            b.AddAttribute(9, "value", i.ToString());
            b.AddContent(10, Dx.Field(items[i], TextFieldName ?? ValueFieldName)?.ToString());
            b.CloseElement();
        }
        b.CloseElement();
    }

    protected override Task Changed(string text) =>
        ValueChanged.InvokeAsync(Value = int.TryParse(text, out var i) && i >= 0 && i < items.Count ? ValueOf(items[i]) : default);
}

public class DxListBox<TData, TValue> : ComponentBase
{
    [Parameter] public IEnumerable<TData> Data { get; set; }
    [Parameter] public string TextFieldName { get; set; }
    /// <summary>
    /// Values only marks options as selected, and a changed selection is not reported back, unlike
    /// the DevExpress list box, which reports it through ValuesChanged.
    /// </summary>
    [Parameter] public IEnumerable<TValue> Values { get; set; }
    [Parameter] public bool Enabled { get; set; } = true;

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var items = Data?.ToList() ?? [];
        b.OpenElement(0, "select");
        b.AddAttribute(1, "multiple", true);
        b.AddAttribute(2, "size", Math.Max(3, items.Count));
        b.AddAttribute(3, "disabled", !Enabled);
        b.AddAttribute(4, "style", "width:100%");
        foreach (var item in items)
        {
            var text = Dx.Field(item, TextFieldName)?.ToString();
            b.OpenElement(5, "option");
            b.AddAttribute(6, "selected", Values?.Any(v => Equals(v, item) || Equals(v, text)) == true);
            b.AddContent(7, text);
            b.CloseElement();
        }
        b.CloseElement();
    }
}
