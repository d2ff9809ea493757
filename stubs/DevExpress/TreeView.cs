// Stand-in for DevExpress Blazor (not served here): DxTreeView as nested plain HTML lists.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

public interface ITreeViewNodeInfo
{
    bool IsLeaf { get; }
    ITreeViewNodeInfo Parent { get; }
    int Level { get; }
    string Text { get; }
    string Name { get; }
}

public class TreeViewNodeEventArgs { public ITreeViewNodeInfo NodeInfo { get; init; } }

public class TreeViewNodeCancelEventArgs : TreeViewNodeEventArgs { public bool CausedByAPI { get; init; } }

/// <summary>The tree and the parent node that nodes find around them (nested trees get their own).</summary>
internal sealed record TreeViewLevel(DxTreeView Tree, DxTreeViewNode Parent);

/// <summary>
/// Nodes expand and collapse with their arrow (and their header when NodeExpandCollapseAction is HeaderClick or nodes can't
/// be selected), are selected by a click when AllowSelectNodes, and follow NavigateUrl. Without LoadChildNodesOnDemand the
/// children of collapsed nodes are rendered hidden, so the methods below find them.
/// </summary>
public class DxTreeView : ComponentBase
{
    [Parameter] public RenderFragment Nodes { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool LoadChildNodesOnDemand { get; set; }
    [Parameter] public bool AllowSelectNodes { get; set; }
    [Parameter] public TreeViewNodeExpandCollapseAction NodeExpandCollapseAction { get; set; }
    [Parameter] public Action<TreeViewNodeCancelEventArgs> BeforeExpand { get; set; }
    [Parameter] public Action<TreeViewNodeEventArgs> SelectionChanged { get; set; }

    internal readonly List<DxTreeViewNode> All = [];
    internal DxTreeViewNode Selected { get; private set; }
    private TreeViewLevel level;

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "ul");
        b.AddAttribute(1, "class", CssClass);
        b.AddAttribute(2, "style", "list-style:none;padding-left:0;margin:0");
        b.OpenComponent<CascadingValue<TreeViewLevel>>(3);
        b.AddComponentParameter(4, "Value", level ??= new TreeViewLevel(this, null));
        b.AddComponentParameter(5, "IsFixed", true);
        b.AddComponentParameter(6, "ChildContent", Nodes);
        b.CloseComponent();
        b.CloseElement();
    }

    public IEnumerable<ITreeViewNodeInfo> GetNodesInfo(Func<ITreeViewNodeInfo, bool> predicate) => All.Where(n => predicate(n)).ToList();

    public void SetNodeExpanded(Func<ITreeViewNodeInfo, bool> predicate, bool expanded)
    {
        foreach (var node in All.Where(n => !n.IsLeaf && predicate(n)).ToList()) node.SetExpanded(expanded);
    }

    public void CollapseAll() => SetNodeExpanded(_ => true, false);

    public void ExpandToNode(Func<ITreeViewNodeInfo, bool> predicate)
    {
        foreach (var node in All.Where(n => predicate(n)).ToList())
            for (var parent = node.Place.Parent; parent != null; parent = parent.Place.Parent) parent.SetExpanded(true);
    }

    public void SelectNode(Func<ITreeViewNodeInfo, bool> predicate) => Select(All.FirstOrDefault(n => predicate(n)));

    internal void Select(DxTreeViewNode node)
    {
        var previous = Selected;
        Selected = node;
        previous?.Refresh();
        node?.Refresh();
    }
}

public class DxTreeViewNode : ComponentBase, ITreeViewNodeInfo, IDisposable
{
    [CascadingParameter] internal TreeViewLevel Place { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string Name { get; set; }
    [Parameter] public string NavigateUrl { get; set; }
    [Parameter] public string IconCssClass { get; set; }
    [Parameter] public bool Expanded { get; set; }
    [Parameter] public RenderFragment Nodes { get; set; }
    [Parameter] public RenderFragment<ITreeViewNodeInfo> Template { get; set; }

    internal bool Expanding { get; private set; }
    private bool expandedGiven;
    private TreeViewLevel children;
    private DxTreeView Tree => Place.Tree;

    public bool IsLeaf => Nodes == null;
    ITreeViewNodeInfo ITreeViewNodeInfo.Parent => Place.Parent;
    public int Level => Place.Parent == null ? 0 : Place.Parent.Level + 1;

    protected override void OnInitialized()
    {
        Tree.All.Add(this);
        children = new TreeViewLevel(Tree, this);
    }

    /// <summary>Expanded is taken when it changes, so a user's expanding or collapsing outlives the owner's re-renders.</summary>
    protected override void OnParametersSet()
    {
        if (Expanded != expandedGiven) Expanding = expandedGiven = Expanded;
    }

    internal void SetExpanded(bool expanded)
    {
        Expanding = expanded;
        StateHasChanged();
    }

    internal void Refresh() => StateHasChanged();

    private void Toggle()
    {
        // BeforeExpand is raised only for a user's click, never for SetNodeExpanded or
        // ExpandToNode, and it cannot stop the expansion, because these arguments carry no Cancel
        // and CausedByAPI stays false; in DevExpress the handler can cancel it.
        if (!Expanding) Tree.BeforeExpand?.Invoke(new TreeViewNodeCancelEventArgs { NodeInfo = this });
        SetExpanded(!Expanding);
    }

    private void HeaderClick()
    {
        if (Tree.AllowSelectNodes)
        {
            Tree.Select(this);
            Tree.SelectionChanged?.Invoke(new TreeViewNodeEventArgs { NodeInfo = this });
        }
        if (!IsLeaf && (Tree.NodeExpandCollapseAction == TreeViewNodeExpandCollapseAction.HeaderClick || !Tree.AllowSelectNodes)) Toggle();
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "li");
        b.OpenElement(1, "div");
        b.AddAttribute(2, "style", "display:flex;align-items:flex-start;gap:4px;padding:2px 0");
        b.OpenElement(3, "span");
        b.AddAttribute(4, "style", "width:1em;cursor:pointer;flex:none");
        if (!IsLeaf)
        {
            b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
            b.AddContent(6, Expanding ? "▾" : "▸");
        }
        b.CloseElement();
        if (Template != null)
        {
            b.OpenElement(7, "div");
            b.AddAttribute(8, "style", "flex:1;min-width:0");
            b.AddContent(9, Template(this));
            b.CloseElement();
        }
        else
        {
            b.OpenElement(10, NavigateUrl == null ? "span" : "a");
            b.AddAttribute(11, "href", NavigateUrl);
            b.AddAttribute(12, "style", "cursor:pointer" + (Tree.Selected == this ? ";font-weight:bold" : ""));
            b.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HeaderClick));
            b.OpenElement(14, "span");
            b.AddAttribute(15, "class", IconCssClass);
            b.CloseElement();
            b.AddContent(16, " " + Text);
            b.CloseElement();
        }
        b.CloseElement();
        if (!IsLeaf && (Expanding || !Tree.LoadChildNodesOnDemand))
        {
            b.OpenElement(17, "ul");
            b.AddAttribute(18, "hidden", !Expanding);
            b.AddAttribute(19, "style", "list-style:none;padding-left:1.2em;margin:0");
            b.OpenComponent<CascadingValue<TreeViewLevel>>(20);
            b.AddComponentParameter(21, "Value", children);
            b.AddComponentParameter(22, "IsFixed", true);
            b.AddComponentParameter(23, "ChildContent", Nodes);
            b.CloseComponent();
            b.CloseElement();
        }
        b.CloseElement();
    }

    public void Dispose() => Place?.Tree.All.Remove(this);
}
