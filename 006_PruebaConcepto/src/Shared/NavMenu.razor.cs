/*
 * Builds the sidebar navigation in code as a DevExpress tree view with three top-level groups
 * whose leaves link to pages. The tree keeps just one group open. A header click made by the user
 * collapses everything before the clicked node expands. Selecting a leaf collapses the other
 * groups at its parent's level. A reference to the tree is captured while rendering, and both
 * event handlers and the first-render step rely on it. After the first render, the tree expands to
 * and selects the node named CotizadorPaquetes.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using System.Net.Http.Headers;
namespace PruebaConcepto.Shared
{
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture during rendering and null before that, which is why
        /// most calls use the null-conditional operator.
        /// </summary>
        DxTreeView treeView;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxTreeView>(0);
            builder.AddAttribute(1, "AllowSelectNodes", true);
            builder.AddAttribute(2, "CssClass", "app-sidebar");
            builder.AddAttribute(3, "NodeExpandCollapseAction", TreeViewNodeExpandCollapseAction.HeaderClick);
            builder.AddAttribute(4, "BeforeExpand", new Action<TreeViewNodeCancelEventArgs>(BeforeExpand));
            builder.AddAttribute(5, "SelectionChanged", new Action<TreeViewNodeEventArgs>(SelectionChanged));
            builder.AddAttribute(6, "Nodes", (RenderFragment)(nodes => {
                // Group nodes get a Name but no URL, so clicking their header only toggles
                // expansion.
                AddNode(nodes, "Definiciones", "fas fa-edit menu-icon", name: "Definiciones", childNodes: children => {
                    AddNode(children, "Paquetes", "fas fa-shopping-cart menu-icon", navigateUrl: "DefinicionPaquetes");
                    AddNode(children, "Productos", "oi oi-briefcase menu-icon", navigateUrl: "DefinicionProductos");
                });
                AddNode(nodes, "Tablas de Referencia", "fas fa-atlas menu-icon", name: "TablasReferencia", childNodes: children => {
                    AddNode(children, "Cargue de archivos", "fas fa-upload menu-icon", navigateUrl: "CargueArchivos");
                    AddNode(children, "Consulta", "fas fa-search menu-icon", navigateUrl: "ConsultaTablaReferencia");
                    AddNode(children, "Crear tablas", "fas fa-plus menu-icon", navigateUrl: "CrearTablaReferencia");
                });
                AddNode(nodes, "Cotizador", "oi oi-calculator menu-icon", name: "Cotizador", childNodes: children => {
                    // OnAfterRender looks up this Name to open and select the initial node.
                    AddNode(children, "Paquetes", "fas fa-shopping-cart", navigateUrl: "Cotizador/Paquetes", name: "CotizadorPaquetes");
                    AddNode(children, "Productos", "oi oi-briefcase menu-icon", navigateUrl: "Cotizador/Productos");
                });
            }));
            builder.AddComponentReferenceCapture(7, component => treeView = (DxTreeView)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one DxTreeViewNode; optional attributes are added only when supplied, so omitted
        /// ones keep the component's defaults.
        /// </summary>
        private static void AddNode(RenderTreeBuilder builder, string text, string iconCssClass, string navigateUrl = null, string name = null, RenderFragment childNodes = null)
        {
            builder.OpenComponent<DxTreeViewNode>(0);
            if (navigateUrl != null)
                builder.AddAttribute(1, "NavigateUrl", navigateUrl);
            if (name != null)
                builder.AddAttribute(2, "Name", name);
            builder.AddAttribute(3, "Text", text);
            builder.AddAttribute(4, "IconCssClass", iconCssClass);
            if (childNodes != null)
                builder.AddAttribute(5, "Nodes", childNodes);
            builder.CloseComponent();
        }

        protected void SelectionChanged(TreeViewNodeEventArgs e) {
            if(e?.NodeInfo?.IsLeaf == true) {
                var parentInfo = e.NodeInfo?.Parent;
                if(parentInfo != null) {
                    // Sibling groups are matched by Text, so two groups with the same text at one
                    // level would be handled as the same node.
                    var otherNodes2Collapse = treeView.GetNodesInfo(n => !n.IsLeaf && n.Level == parentInfo.Level && !string.Equals(n.Text, parentInfo.Text));
                    foreach(var nodeInfo in otherNodes2Collapse) {
                        treeView?.SetNodeExpanded(n => string.Equals(n.Text, nodeInfo.Text), false);
                    }
                }
                else treeView?.CollapseAll();
            }
        }
        protected void BeforeExpand(TreeViewNodeCancelEventArgs e) {
            // Expansions made through the API, such as ExpandToNode in OnAfterRender, are skipped,
            // so only user clicks collapse the other groups.
            if(!e.CausedByAPI) {
                treeView?.CollapseAll();
            }
        }
        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            if (firstRender) {
                var nodeName = "CotizadorPaquetes";
                treeView?.ExpandToNode(x=> x.Name == nodeName);
                treeView?.SelectNode(x=> x.Name == nodeName);
            }
        }
    }
}
