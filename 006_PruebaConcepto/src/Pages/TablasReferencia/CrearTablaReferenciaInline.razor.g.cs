namespace PruebaConcepto.Pages.TablasReferencia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using PruebaConcepto.Models;

    public partial class CrearTablaReferenciaInline : ComponentBase, System.ComponentModel.INotifyPropertyChanged
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>Crear tablas de referencia</h3>\r\n\r\n");
            __builder.OpenComponent<DevExpress.Blazor.DxFormLayout>(1);
            __builder.AddComponentParameter(2, "CssClass", (object)("w-100"));
            __builder.AddComponentParameter(3, "CaptionPosition", (object)(global::DevExpress.Blazor.CaptionPosition.Horizontal));
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(5);
                __builder2.AddComponentParameter(6, "Caption", (object)("Nombre tabla"));
                __builder2.AddComponentParameter(7, "ColSpanSm", (object)(6));
                __builder2.AddAttribute(8, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder3) => {
                    __builder3.OpenComponent<DevExpress.Blazor.DxTextBox>(9);
                    __builder3.AddComponentParameter(10, "autocomplete", (object)("on"));
                    __builder3.AddComponentParameter(11, "maxlength", (object)("128"));
                    __builder3.AddComponentParameter(12, "ClearButtonDisplayMode", (object)(global::DevExpress.Blazor.DataEditorClearButtonDisplayMode.Auto));
                    __builder3.AddComponentParameter(13, "NullText", (object)("Nombre de la tabla de referencia a crear"));
                    __builder3.AddComponentParameter(14, "Text", (object)(NombreTabla));
                    __builder3.AddComponentParameter(15, "TextChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => NombreTabla = __value, NombreTabla))));
                    __builder3.AddComponentParameter(16, "TextExpression", (object)(global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => NombreTabla));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(17, "\r\n\r\n");
            __builder.OpenComponent<DevExpress.Blazor.DxFormLayout>(18);
            __builder.AddComponentParameter(19, "CssClass", (object)("ValvitoResizableFormLayout overflow-auto"));
            __builder.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(21);
                __builder2.AddComponentParameter(22, "ColSpanMd", (object)(12));
                __builder2.AddAttribute(23, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((DxFormLayoutItemContext) => (__builder3) => {
                    __builder3.OpenComponent<DevExpress.Blazor.DxDataGrid<global::PruebaConcepto.Models.FilaTabla>>(24);
                    __builder3.AddComponentParameter(25, "id", (object)(GridId));
                    __builder3.AddComponentParameter(26, "Data", (object)(FilasTabla));
                    __builder3.AddComponentParameter(27, "CssClass", (object)("GridCssClass"));
                    __builder3.AddComponentParameter(28, "ShowColumnChooserButton", (object)(false));
                    __builder3.AddComponentParameter(29, "HorizontalScrollBarMode", (object)(global::DevExpress.Blazor.ScrollBarMode.Auto));
                    __builder3.AddComponentParameter(30, "VerticalScrollBarMode", (object)(global::DevExpress.Blazor.ScrollBarMode.Auto));
                    __builder3.AddComponentParameter(31, "VerticalScrollableHeight", (object)(20));
                    __builder3.AddComponentParameter(32, "AllowFixedHeader", (object)(FilasTabla.Count > 20));
                    __builder3.AddComponentParameter(33, "SelectionMode", (object)(global::DevExpress.Blazor.DataGridSelectionMode.OptimizedMultipleSelection));
                    __builder3.AddComponentParameter(34, "MaxHeight", (object)(400));
                    __builder3.AddComponentParameter(35, "PagerNavigationMode", (object)(global::DevExpress.Blazor.PagerNavigationMode.Auto));
                    __builder3.AddComponentParameter(36, "RowRemoving", (object)(new System.Action<global::PruebaConcepto.Models.FilaTabla>(OnRowRemoving)));
                    __builder3.AddComponentParameter(37, "RowUpdating", (object)(new System.Action<global::PruebaConcepto.Models.FilaTabla, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>>(OnRowUpdating)));
                    __builder3.AddComponentParameter(38, "RowInserting", (object)(new System.Action<global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>>(OnRowInserting)));
                    __builder3.AddComponentParameter(39, "KeyFieldName", (object)("Nombre"));
                    __builder3.AddComponentParameter(40, "RowClick", (object)(new System.Action<DevExpress.Blazor.DataGridRowClickEventArgs<global::PruebaConcepto.Models.FilaTabla>>(OnRowClick)));
                    __builder3.AddComponentParameter(41, "ColumnResizeMode", (object)(global::DevExpress.Blazor.DataGridColumnResizeMode.Component));
                    __builder3.AddComponentParameter(42, "EditMode", (object)(global::DevExpress.Blazor.DataGridEditMode.EditRow));
                    __builder3.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        if (!string.IsNullOrEmpty(NombreTabla))
                        {
                            __builder4.OpenComponent<DevExpress.Blazor.DxDataGridCommandColumn>(44);
                            __builder4.AddComponentParameter(45, "Width", (object)("45px"));
                            __builder4.AddComponentParameter(46, "FixedStyle", (object)(global::DevExpress.Blazor.DataGridFixedStyle.None));
                            __builder4.AddAttribute(47, "HeaderCellTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenElement(48, "a");
                                __builder5.AddAttribute(49, "class", "oi oi-plus");
                                __builder5.AddAttribute(50, "title", "Agregar una nueva fila");
                                __builder5.AddAttribute(51, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddRow));
                                __builder5.AddAttribute(52, "href", "javascript:void(0);");
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.AddAttribute(53, "CellTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                                var currentObj = (FilaTabla)context;
                                if (InlineEdit)
                                {
                                    if (currentObj.IsInEditMode)
                                    {
                                        __builder5.OpenElement(54, "a");
                                        __builder5.AddAttribute(55, "class", "fas fa-save");
                                        __builder5.AddAttribute(56, "title", "Guardar los cambios efectuados");
                                        __builder5.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(57, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async (Microsoft.AspNetCore.Components.Web.MouseEventArgs e) =>
                                            await StopEditingAsync( currentObj, true)));
                                        __builder5.AddAttribute(58, "href", "javascript:void(0);");
                                        __builder5.CloseElement();
                                        __builder5.AddMarkupContent(59, "\r\n                                            ");
                                        __builder5.OpenElement(60, "a");
                                        __builder5.AddAttribute(61, "class", "fas fa-undo");
                                        __builder5.AddAttribute(62, "title", "Deshacer los cambios efectuados");
                                        __builder5.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(63, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async (Microsoft.AspNetCore.Components.Web.MouseEventArgs e) =>
                                            await StopEditingAsync( currentObj, false)));
                                        __builder5.AddAttribute(64, "href", "javascript:void(0);");
                                        __builder5.CloseElement();
                                    }
                                    else
                                    {
                                        __builder5.OpenElement(65, "a");
                                        __builder5.AddAttribute(66, "class", "fas fa-pencil-alt");
                                        __builder5.AddAttribute(67, "style", "padding-right: 5px");
                                        __builder5.AddAttribute(68, "title", "Editar los elementos de la fila");
                                        __builder5.AddAttribute(69, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => currentObj.IsInEditMode = true));
                                        __builder5.AddAttribute(70, "href", "javascript:void(0);");
                                        __builder5.CloseElement();
                                    }
                                }
                                else
                                {
                                    __builder5.OpenElement(71, "a");
                                    __builder5.AddAttribute(72, "class", "fas fa-pencil-alt");
                                    __builder5.AddAttribute(73, "style", "padding-right: 5px");
                                    __builder5.AddAttribute(74, "title", "Editar los elementos de la fila");
                                    __builder5.AddAttribute(75, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => EditRow(currentObj)));
                                    __builder5.AddAttribute(76, "href", "javascript:void(0);");
                                    __builder5.CloseElement();
                                }
                                __builder5.OpenElement(77, "a");
                                __builder5.AddAttribute(78, "class", "fas fa-times");
                                __builder5.AddAttribute(79, "title", "Eliminar fila");
                                __builder5.AddAttribute(80, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => DeleteRow(currentObj)));
                                __builder5.AddAttribute(81, "href", "javascript:void(0);");
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        __builder4.OpenComponent<DevExpress.Blazor.DxDataGridColumn>(82);
                        __builder4.AddComponentParameter(83, "Field", (object)("Nombre"));
                        __builder4.AddComponentParameter(84, "Width", (object)("300px"));
                        __builder4.AddAttribute(85, "DisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var currentObj = (FilaTabla)context;
                            if (currentObj.IsInEditMode)
                            {
                                __builder5.OpenComponent<DevExpress.Blazor.DxTextBox>(86);
                                __builder5.AddComponentParameter(87, "Text", (object)(currentObj.Nombre));
                                __builder5.AddComponentParameter(88, "TextChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => currentObj.Nombre = __value, currentObj.Nombre))));
                                __builder5.AddComponentParameter(89, "TextExpression", (object)(global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => currentObj.Nombre));
                                __builder5.CloseComponent();
                            }
                            else
                            {
                                __builder5.OpenElement(90, "div");
                                __builder5.AddContent(91, currentObj.Nombre);
                                __builder5.CloseElement();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(92, "\r\n\r\n                    ");
                        __builder4.OpenComponent<DevExpress.Blazor.DxDataGridComboBoxColumn<TipoColumna>>(93);
                        __builder4.AddComponentParameter(94, "Field", (object)("TipoColumna"));
                        __builder4.AddComponentParameter(95, "Data", (object)(TiposColumna));
                        __builder4.AddComponentParameter(96, "Width", (object)("80px"));
                        __builder4.AddAttribute(97, "DisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var currentObj = (FilaTabla)context;
                            if (currentObj.IsInEditMode)
                            {
                                __builder5.OpenComponent<DevExpress.Blazor.DxComboBox<TipoColumna, TipoColumna>>(98);
                                __builder5.AddComponentParameter(99, "Data", (object)(TiposColumna));
                                __builder5.AddComponentParameter(100, "FilteringMode", (object)(global::DevExpress.Blazor.DataGridFilteringMode.Contains));
                                __builder5.AddComponentParameter(101, "Value", (object)(currentObj.TipoColumna));
                                __builder5.AddComponentParameter(102, "ValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::PruebaConcepto.Models.TipoColumna>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => currentObj.TipoColumna = __value, currentObj.TipoColumna))));
                                __builder5.AddComponentParameter(103, "ValueExpression", (object)(global::System.Linq.Expressions.Expression<global::System.Func<global::PruebaConcepto.Models.TipoColumna>>)(() => currentObj.TipoColumna));
                                __builder5.CloseComponent();
                            }
                            else
                            {
                                __builder5.OpenElement(104, "div");
                                __builder5.AddContent(105, currentObj.TipoColumna);
                                __builder5.CloseElement();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(106, "\r\n\r\n                    ");
                        __builder4.OpenComponent<DevExpress.Blazor.DxDataGridSpinEditColumn>(107);
                        __builder4.AddComponentParameter(108, "Field", (object)("Longitud"));
                        __builder4.AddComponentParameter(109, "Width", (object)("80px"));
                        __builder4.AddAttribute(110, "DisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var currentObj = (FilaTabla)context;
                            if (currentObj.TipoColumna == TipoColumna.Texto)
                            {
                                if (currentObj.IsInEditMode)
                                {
                                    __builder5.OpenComponent<DevExpress.Blazor.DxSpinEdit<System.Int32>>(111);
                                    __builder5.AddComponentParameter(112, "AllowNull", (object)(false));
                                    __builder5.AddComponentParameter(113, "ClearButtonDisplayMode", (object)(global::DevExpress.Blazor.DataEditorClearButtonDisplayMode.Auto));
                                    __builder5.AddComponentParameter(114, "NumericMask", (object)(global::DevExpress.Blazor.NumericMask.WholeNumber));
                                    __builder5.AddComponentParameter(115, "Value", (object)(currentObj.Longitud));
                                    __builder5.AddComponentParameter(116, "ValueChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => currentObj.Longitud = __value, currentObj.Longitud))));
                                    __builder5.AddComponentParameter(117, "ValueExpression", (object)(global::System.Linq.Expressions.Expression<global::System.Func<global::System.Int32>>)(() => currentObj.Longitud));
                                    __builder5.AddComponentParameter(118, "ChildContent", (object)(Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenComponent<DevExpress.Blazor.DxNumericMaskProperties>(119);
                                        __builder6.AddComponentParameter(120, "Culture", (object)(global::System.Globalization.CultureInfo.CurrentCulture));
                                        __builder6.CloseComponent();
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                }
                                else
                                {
                                    __builder5.OpenElement(121, "div");
                                    __builder5.AddContent(122, currentObj.Longitud);
                                    __builder5.CloseElement();
                                }
                            }
                            else
                            {
                                __builder5.AddMarkupContent(123, "<div></div>");
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(124, "\r\n\r\n                    ");
                        __builder4.OpenComponent<DevExpress.Blazor.DxDataGridCheckBoxColumn>(125);
                        __builder4.AddComponentParameter(126, "Field", (object)("PermitirNulos"));
                        __builder4.AddComponentParameter(127, "Caption", (object)("Permitir nulos"));
                        __builder4.AddComponentParameter(128, "Width", (object)("70px"));
                        __builder4.AddAttribute(129, "DisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var currentObj = (FilaTabla)context;
                            __builder5.OpenComponent<DevExpress.Blazor.DxCheckBox<System.Boolean>>(130);
                            __builder5.AddComponentParameter(131, "Enabled", (object)(currentObj.IsInEditMode));
                            __builder5.AddComponentParameter(132, "LabelPosition", (object)(global::DevExpress.Blazor.CheckBoxContentAlignment.Left));
                            __builder5.AddComponentParameter(133, "Checked", (object)(currentObj.PermitirNulos));
                            __builder5.AddComponentParameter(134, "CheckedChanged", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => currentObj.PermitirNulos = __value, currentObj.PermitirNulos))));
                            __builder5.AddComponentParameter(135, "CheckedExpression", (object)(global::System.Linq.Expressions.Expression<global::System.Func<global::System.Boolean>>)(() => currentObj.PermitirNulos));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddComponentReferenceCapture(136, (__value) => {
                        Grid = (DevExpress.Blazor.DxDataGrid<PruebaConcepto.Models.FilaTabla>)__value;
                    });
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(137, "\r\n\r\n\r\n");
            __builder.OpenComponent<DevExpress.Blazor.DxFormLayout>(138);
            __builder.AddAttribute(139, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(140);
                __builder2.AddAttribute(141, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder3) => {
                    __builder3.OpenComponent<DevExpress.Blazor.DxButton>(142);
                    __builder3.AddComponentParameter(143, "Text", (object)("Crear tabla"));
                    __builder3.AddComponentParameter(144, "Click", (object)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CreateTable)));
                    __builder3.AddComponentParameter(145, "Title", (object)("Crear la tabla de referencia con el nombre especificado"));
                    __builder3.AddComponentParameter(146, "Enabled", (object)(!string.IsNullOrEmpty(NombreTabla) && FilasTabla.Count > 0));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
