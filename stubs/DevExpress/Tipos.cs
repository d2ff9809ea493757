// Stand-in for DevExpress Blazor (not served here): the enums, event arguments and helpers the screens use.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

public enum CaptionPosition { Horizontal, Vertical }
public enum DataEditorClearButtonDisplayMode { Auto }
public enum DataGridFilteringMode { Contains, StartsWith }
public enum ScrollBarMode { Auto, Hidden }
public enum DataGridSelectionMode { None, SingleSelectedDataRow, OptimizedMultipleSelection }
public enum DataGridColumnResizeMode { NextColumn, Component }
public enum DataGridEditMode { EditForm, EditRow, PopupEditForm }
public enum DataGridFixedStyle { None, Left }
public enum PagerNavigationMode { Auto }
public enum DataGridColumnSortOrder { None, Ascending, Descending }
public enum ButtonRenderStyle { Primary, Secondary }
public enum MaskMode { RegEx }
public enum CheckBoxContentAlignment { Right, Left }
public enum PopupCloseReason { CloseButtonClick, EscapePress, OutsideClick }
public enum TreeViewNodeExpandCollapseAction { Auto, HeaderClick }

/// <summary>Mask names for DxSpinEdit.Mask and NumericMask, as .NET numeric formats.</summary>
public static class NumericMask
{
    public const string RealNumber = "G";
    public const string WholeNumber = "D";
}

public class PopupClosedEventArgs { public PopupCloseReason CloseReason { get; init; } }

public class PopupClosingEventArgs
{
    public PopupCloseReason CloseReason { get; init; }
    public bool Cancel { get; set; }
}

public class DataGridRowClickEventArgs<T>
{
    public T DataItem { get; init; }
    public MouseEventArgs MouseEventArgs { get; init; }
}

public class UploadFileInfo
{
    public string Name { get; set; }
    public long Size { get; set; }
    public string Type { get; set; }
}

public class FileUploadEventArgs { public UploadFileInfo FileInfo { get; init; } }

public class ContextMenuItemClickEventArgs { public DxContextMenuItem ItemInfo { get; init; } }

internal static class Dx
{
    /// <summary>A row's field: a dictionary key (ExpandoObject rows too) or a public property; the row itself without a name.</summary>
    public static object Field(object item, string name) =>
        item == null || string.IsNullOrEmpty(name) ? item
        : item is IDictionary<string, object> d ? d.TryGetValue(name, out var v) ? v : null
        : item.GetType().GetProperty(name)?.GetValue(item);

    /// <summary>Formats with a .NET format ("N0", "dd/MM/yyyy") or a composite one ("{0:N0}").</summary>
    public static string Format(object value, string format) =>
        string.IsNullOrEmpty(format) || value is not IFormattable f ? value?.ToString()
        : format.Contains("{0") ? string.Format(format, value) : f.ToString(format, null);

    /// <summary>An input's text (browsers send numbers and dates invariant) as the given type; null when empty or unreadable.</summary>
    public static object Parse(string text, Type type)
    {
        type = type == null ? typeof(string) : Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string) || type == typeof(object)) return text;
        if (string.IsNullOrEmpty(text)) return null;
        try { return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture); }
        catch (Exception e) when (e is FormatException or OverflowException or ArgumentException) { return null; }
    }

    /// <summary>A value as an input's text: invariant numbers, ISO dates.</summary>
    public static string Text(object value) =>
        value is DateTime d ? d.ToString("yyyy-MM-dd") : Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>The components a fragment declares (grid columns, tab pages), read without rendering them: type and parameters.</summary>
#pragma warning disable BL0006 // frames are read, never built by hand
    public static List<(Type Type, Dictionary<string, object> Parameters)> Declared(params RenderFragment[] fragments)
    {
        var result = new List<(Type, Dictionary<string, object>)>();
        using var builder = new RenderTreeBuilder();
        foreach (var fragment in fragments) fragment?.Invoke(builder);
        var frames = builder.GetFrames();
        for (var i = 0; i < frames.Count; i++)
        {
            if (frames.Array[i].FrameType != Microsoft.AspNetCore.Components.RenderTree.RenderTreeFrameType.Component) continue;
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var end = i + frames.Array[i].ComponentSubtreeLength;
            result.Add((frames.Array[i].ComponentType, parameters));
            for (i++; i < end && frames.Array[i].FrameType == Microsoft.AspNetCore.Components.RenderTree.RenderTreeFrameType.Attribute; i++)
                parameters[frames.Array[i].AttributeName] = frames.Array[i].AttributeValue;
            i = end - 1;
        }
        return result;
    }
#pragma warning restore BL0006

    public static T Get<T>(this Dictionary<string, object> parameters, string name, T otherwise = default) =>
        parameters.TryGetValue(name, out var v) && v is T t ? t : otherwise;

    public static string Percent(int? span) => string.Create(CultureInfo.InvariantCulture, $"{(span ?? 12) * 100.0 / 12:0.###}%");
}
