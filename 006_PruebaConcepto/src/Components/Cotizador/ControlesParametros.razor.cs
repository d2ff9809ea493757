/*
 * Renders an editable form for a set of parameters and reports when the user accepts or cancels
 * it. BuildRenderTree asks ParametrosHelper.GetParametrosMostrar which parameters of Parametros to
 * show for the step Paso and lays each out as a DevExpress form item. BuildEditor picks an editor
 * for each item, and that editor writes the user's input straight back into the item. In popup
 * mode, a row of accept and cancel buttons is added and the Enter key is handled. Both paths set
 * Canceled and then switch IsPopupMode off, and that switch calls ProcessCompleted with the
 * parameters and the flag. Once Paso is processed, every editor becomes read-only.
 */
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using PruebaConcepto.Interfaces;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;
using System.Linq.Expressions;

namespace PruebaConcepto.Components.Cotizador
{
    public class ControlesParametros : ComponentBase
    {
        [Parameter]
        public DefinicionParametroInfoEx Paso { get; set; }
        [Parameter]
        public IPropertyChangedHandler Owner { get; set; }
        /// <summary>
        /// False when Paso is null.
        /// </summary>
        public bool IsProcessed => Paso?.IsProcessed == true;
        [Parameter]
        public ListaParametros Parametros { get; set; }
        /// <summary>
        /// Set only by OnOk and OnCancel, and read by the IsPopupMode setter when it reports
        /// completion.
        /// </summary>
        public bool Canceled { get; protected set; }
        [Parameter]
        public Action<List<ParametroInfoEx>, bool> ProcessCompleted { get; set; }
        private bool _IsPopupMode;

        [Parameter]
        public bool IsPopupMode
        {
            get => _IsPopupMode;
            // Only a change from true to false reports completion; setting the same value again,
            // or switching the mode on, invokes nothing. This setter also runs when the parent
            // passes the parameter, so a parent that closes the popup reports whatever Canceled
            // holds at that moment.
            set
            {
                if (_IsPopupMode != value)
                {
                    _IsPopupMode = value;
                    if (!value)
                    {
                        ProcessCompleted?.Invoke(Parametros, Canceled);
                    }
                }
            }
        }
        
        public bool CanSaveData
        {
            get
            {
                // True when no shown, editable parameter has a null Valor, so read-only parameters
                // may stay empty. An empty shown list also gives true, because Any finds nothing.
                return !ParametrosHelper.GetParametrosMostrar(Parametros, Paso).Any(x => x.Valor == null && !x.IsReadOnly);
            }
        }
        /// <summary>
        /// Read on every render, so numeric masks follow the culture of the current thread.
        /// </summary>
        public static CultureInfo MaskCultureInfo => CultureInfo.CurrentCulture;
        protected void OnOk()
        {
            // Clears a cancel of an earlier opening of the same instance, so the accept is
            // reported as accepted.
            Canceled = false;
            // The mode must be switched off after Canceled is set, because the setter invokes
            // ProcessCompleted with the flag's current value.
            IsPopupMode = false;
        }

        protected void OnCancel()
        {
            // The Cerrar button of a processed step also calls this, so closing such a step is
            // reported as a cancel.
            Canceled = true;
            IsPopupMode = false;
        }
        void KeyPress(KeyboardEventArgs args)
        {
            // Enter is ignored when any modifier is held, and outside popup mode, where no accept
            // button exists.
            if (args.Key == "Enter" && IsPopupMode && !args.CtrlKey && !args.AltKey && !args.ShiftKey && CanSaveData)
            {
                // Enter accepts only when the accept button is enabled (CanSaveData).
                OnOk();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing at all is rendered, buttons included, when Parametros is null or no
            // parameter is shown for this step.
            List<ParametroInfoEx> parametros = Parametros == null
                ? null
                : ParametrosHelper.GetParametrosMostrar(Parametros, Paso).ToList();
            if (!(parametros?.Count > 0))
            {
                return;
            }

            RenderFragment contenido = layout =>
            {
                foreach (var item in parametros)
                {
                    // Each loop pass has its own item variable, so every template's closure edits
                    // its own parameter; the template ignores its context argument.
                    RenderFragment<object> plantilla = context => editor => BuildEditor(editor, item);
                    layout.OpenComponent<DxFormLayoutItem>(0);
                    layout.AddComponentParameter(1, "Caption", item.DefinicionParametro ?? "");
                    // Columns share a 12-unit grid by integer division with a floor. With 2
                    // parameters, each gets 6 on both sizes. With 5, 12/5 = 2 becomes 3 on
                    // extra-large (four per row) and 6 on medium (two per row). Small screens
                    // always show one per row.
                    layout.AddComponentParameter(2, "ColSpanXl", Math.Max(12 / parametros.Count, 3));
                    layout.AddComponentParameter(3, "ColSpanMd", Math.Max(12 / parametros.Count, 6));
                    layout.AddComponentParameter(4, "ColSpanSm", 12);
                    layout.AddComponentParameter(5, "ReadOnly", IsProcessed);
                    layout.AddComponentParameter(6, "Enabled", !IsProcessed);
                    layout.AddComponentParameter(7, "Template", plantilla);
                    layout.CloseComponent();
                }
                // The button row starts on its own line below the fields.
                if (IsPopupMode)
                {
                    RenderFragment<object> botones = context => BuildBotones;
                    layout.OpenComponent<DxFormLayoutItem>(8);
                    layout.AddComponentParameter(9, "BeginRow", true);
                    layout.AddComponentParameter(10, "Template", botones);
                    layout.CloseComponent();
                }
            };

            builder.OpenComponent<DxFormLayout>(0);
            builder.AddComponentParameter(1, "CssClass", "w-100");
            builder.AddComponentParameter(2, "CaptionPosition", CaptionPosition.Horizontal);
            // Key presses inside the layout go to KeyPress, which acts only on Enter.
            builder.AddComponentParameter(3, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPress));
            builder.AddComponentParameter(4, "ChildContent", contenido);
            builder.CloseComponent();
        }

        private void BuildEditor(RenderTreeBuilder builder, ParametroInfoEx item)
        {
            // An editor is read-only when the whole step is processed or when the parameter itself
            // is read-only.
            bool soloLectura = IsProcessed || item.IsReadOnly;
            // Value, ValueChanged and ValueExpression together give the two-way binding that
            // @bind-Value would produce in markup; the lambdas write input directly into item.
            Expression<Func<string>> textoExpression = () => item.Texto;
            EventCallback<string> textoChanged = EventCallback.Factory.Create<string>(this, value => { item.Texto = value; });

            // A list of allowed values takes precedence over Tipo, so a parameter of any type that
            // has values gets a combo box bound to Texto.
            if (item.ParametroValores?.Count > 0)
            {
                builder.OpenComponent<DxComboBox<string, string>>(0);
                builder.AddComponentParameter(1, "Data", item.ParametroValores);
                builder.AddComponentParameter(2, "ReadOnly", soloLectura);
                builder.AddComponentParameter(3, "FilteringMode", DataGridFilteringMode.StartsWith);
                builder.AddComponentParameter(4, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                builder.AddComponentParameter(5, "NullText", "Seleccione un item de la lista");
                builder.AddComponentParameter(6, "Value", item.Texto);
                builder.AddComponentParameter(7, "ValueChanged", textoChanged);
                builder.AddComponentParameter(8, "ValueExpression", textoExpression);
                builder.CloseComponent();
                return;
            }

            // Sequence numbers start a new range of ten in each branch, so the differ never
            // matches one editor kind against another. A Tipo with no case renders an empty
            // template.
            switch (item.Tipo)
            {
                case Modelos.Tipo.Numerico:
                case Modelos.Tipo.Moneda:
                    // Formato is recomputed and stored on the item at each render. When it is
                    // null, the mask falls back to a plain real-number mask.
                    item.Formato = ParametrosHelper.GetItemFormato(item);
                    Expression<Func<double>> numeroExpression = () => item.Numero;
                    RenderFragment mascaraNumerica = mascara =>
                    {
                        mascara.OpenComponent<DxNumericMaskProperties>(0);
                        mascara.AddComponentParameter(1, "Culture", MaskCultureInfo);
                        mascara.CloseComponent();
                    };
                    builder.OpenComponent<DxSpinEdit<double>>(10);
                    builder.AddComponentParameter(11, "NullText", item.Descripcion);
                    builder.AddComponentParameter(12, "ShowSpinButtons", false);
                    builder.AddComponentParameter(13, "ReadOnly", soloLectura);
                    builder.AddComponentParameter(14, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                    builder.AddComponentParameter(15, "Mask", item.Formato ?? NumericMask.RealNumber);
                    builder.AddComponentParameter(16, "Value", item.Numero);
                    builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<double>(this, value => { item.Numero = value; }));
                    builder.AddComponentParameter(18, "ValueExpression", numeroExpression);
                    builder.AddComponentParameter(19, "ChildContent", mascaraNumerica);
                    builder.CloseComponent();
                    break;
                case Modelos.Tipo.Booleano:
                    Expression<Func<bool>> booleanoExpression = () => item.Booleano;
                    builder.OpenComponent<DxCheckBox<bool>>(20);
                    // The check box is given Enabled instead of ReadOnly, so editing is blocked by
                    // disabling it.
                    builder.AddComponentParameter(21, "Enabled", !IsProcessed && !item.IsReadOnly);
                    builder.AddComponentParameter(22, "Checked", item.Booleano);
                    builder.AddComponentParameter(23, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { item.Booleano = value; }));
                    builder.AddComponentParameter(24, "CheckedExpression", booleanoExpression);
                    builder.CloseComponent();
                    break;
                case Modelos.Tipo.Texto:
                    // Texto uses the regex-masked input only when a validation pattern exists;
                    // otherwise it gets a plain text box.
                    if (string.IsNullOrEmpty(item.RegexValidacion))
                    {
                        builder.OpenComponent<DxTextBox>(30);
                        builder.AddComponentParameter(31, "autocomplete", "on");
                        builder.AddComponentParameter(32, "ReadOnly", soloLectura);
                        builder.AddComponentParameter(33, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                        builder.AddComponentParameter(34, "NullText", item.Descripcion);
                        builder.AddComponentParameter(35, "Text", item.Texto);
                        builder.AddComponentParameter(36, "TextChanged", textoChanged);
                        builder.AddComponentParameter(37, "TextExpression", textoExpression);
                        builder.CloseComponent();
                    }
                    else
                    {
                        BuildMaskedInput(builder, 40, item.RegexValidacion, soloLectura, item, textoChanged, textoExpression);
                    }
                    break;
                case Modelos.Tipo.Mascara:
                    // Mascara always uses the masked input, with an empty pattern when none is
                    // set.
                    BuildMaskedInput(builder, 50, item.RegexValidacion ?? "", soloLectura, item, textoChanged, textoExpression);
                    break;
                case Modelos.Tipo.Fecha:
                    Expression<Func<DateTime>> fechaExpression = () => item.Fecha;
                    builder.OpenComponent<DxDateEdit<DateTime>>(60);
                    // Without a Formato, dates are edited and shown as day/month/year.
                    builder.AddComponentParameter(61, "Format", item.Formato ?? "dd/MM/yyyy");
                    builder.AddComponentParameter(62, "DisplayFormat", item.Formato ?? "dd/MM/yyyy");
                    builder.AddComponentParameter(63, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
                    builder.AddComponentParameter(64, "ReadOnly", soloLectura);
                    builder.AddComponentParameter(65, "NullText", item.Descripcion);
                    builder.AddComponentParameter(66, "Date", item.Fecha);
                    builder.AddComponentParameter(67, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => { item.Fecha = value; }));
                    builder.AddComponentParameter(68, "DateExpression", fechaExpression);
                    builder.CloseComponent();
                    break;
            }
        }

        /// <summary>
        /// Uses the given sequence and the next eight numbers, so the callers' bases 40 and 50
        /// occupy 40–48 and 50–58 without overlapping.
        /// </summary>
        private static void BuildMaskedInput(RenderTreeBuilder builder, int sequence, string mascara, bool soloLectura, ParametroInfoEx item,
            EventCallback<string> textoChanged, Expression<Func<string>> textoExpression)
        {
            builder.OpenComponent<DxMaskedInput<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "ReadOnly", soloLectura);
            builder.AddComponentParameter(sequence + 2, "Mask", mascara);
            builder.AddComponentParameter(sequence + 3, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Auto);
            builder.AddComponentParameter(sequence + 4, "MaskMode", MaskMode.RegEx);
            builder.AddComponentParameter(sequence + 5, "NullText", item.Descripcion);
            builder.AddComponentParameter(sequence + 6, "Value", item.Texto);
            builder.AddComponentParameter(sequence + 7, "ValueChanged", textoChanged);
            builder.AddComponentParameter(sequence + 8, "ValueExpression", textoExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Rendered only in popup mode.
        /// </summary>
        private void BuildBotones(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxButton>(0);
            builder.AddComponentParameter(1, "Text", "Aceptar");
            builder.AddComponentParameter(2, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnOk));
            // Accept stays disabled while any editable shown field is empty, and it is hidden once
            // the step is processed, which leaves only the second button.
            builder.AddComponentParameter(3, "Enabled", CanSaveData);
            builder.AddComponentParameter(4, "Visible", !IsProcessed);
            builder.CloseComponent();
            builder.AddMarkupContent(5, " ");
            builder.OpenComponent<DxButton>(6);
            // Whichever label it shows, this button calls OnCancel.
            builder.AddComponentParameter(7, "Text", !IsProcessed ? "Cancelar" : "Cerrar");
            builder.AddComponentParameter(8, "RenderStyle", ButtonRenderStyle.Secondary);
            builder.AddComponentParameter(9, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
            builder.CloseComponent();
        }
    }
}
