/*
 * Renders one step of a quote process as an edit form built by hand: a global parameter panel, a
 * grid per group that has parameters to show, an individual-risk grid, then a process button, a
 * validation summary and a status message. OnInitialized subscribes to the step's PropertyChanged
 * and ReleaseResources unsubscribes. In between, changes re-render the form only while the step is
 * idle and unprocessed. A button click, a valid submit or a bare Enter sends the step to
 * ReglasHandler.OnVerifyParameters. The button's label, visibility and enabled state are
 * recomputed on each render from the step flags and the cascaded ProcesoInfo.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Modelos;
using PruebaConcepto.Helpers;
using PruebaConcepto.Interfaces;
using PruebaConcepto.Models;
using PruebaConcepto.Services;
using System.ComponentModel;

namespace PruebaConcepto.Components.Cotizador
{
	/// <summary>
	/// Acts as an IReglasHandler itself by forwarding OnVerifyParameters to the ReglasHandler
	/// parameter, and passes itself as Owner to each child parameter control.
	/// </summary>
	public class Parametros : ComponentBase<Parametros>, IPropertyChangedHandler, IReglasHandler
	{
		[Parameter]
		public DefinicionParametroInfoEx Paso { get; set; } = null;
		[Parameter]
		public IReglasHandler ReglasHandler { get; set; } = null;
		/// <summary>
		/// Collects any attributes given to the component that match no other parameter.
		/// </summary>
		[Parameter(CaptureUnmatchedValues = true)]
		public IDictionary<string, object> ParametrosAdicionales { get; set; }
		[CascadingParameter]
		public ProcesoInfo ProcesoInfo { get; set; }

		public int NumeroPaso { get; set; }
		/// <summary>
		/// Reads false when no step is set.
		/// </summary>
		public bool IsProcessed { get => Paso?.IsProcessed ?? false; }
		public bool ShowVerifyParametersButton { get; set; } = true;

		/// <summary>
		/// Filled by the reference capture on the individual-scope grid only. Group grids are not
		/// captured, and it stays null until that grid renders.
		/// </summary>
		public ControlesParametrosGrid ControlesParametrosGrid { get; set; } = null;

		/// <summary>
		/// IsValid comes first, so every read runs EditContext.Validate() even when a later
		/// condition is already false.
		/// </summary>
		protected bool CanProcessParameters { get => IsValid && Paso != null && Paso.IsCompleted && Paso.IsEnabled && ReglasHandler != null && !Paso.IsBussy; }

		protected string VerifyParametersButtonText
		{
			get
			{
				// The checks run in order, so earlier states win. A processed final step reads
				// Continuar, and a busy final step reads Procesando datos.
				var text = "Datos procesados";
				if (Paso.IsProcessed)
				{
					text = "Continuar";
				}
				else if (Paso.IsBussy)
				{
					text = "Procesando datos";
				}
				else if (Paso.TipoPaso == TipoPaso.Fin)
				{
					// On the final step, the cascaded ProcesoInfo decides between offering the
					// slip and closing the process.
					if (!ProcesoInfo.ProcesoTerminado)
					{
						text = "Generar Slip";
					}
					else
					{
						text = "Fin de proceso";
						// This getter has side effects: rendering the label of a finished process
						// disables the step and hides the button, so CanProcessParameters turns
						// false from then on.
						Paso.IsEnabled = false;
						ShowVerifyParametersButton = false;
					}
				}
				else if (!Paso.IsProcessed)
				{
					text = "Procesar datos";
				}
				else if (!Paso.HasEntries)
				{
					text = "Continuar";
				}

				return text;
			}
		}
		public EditContext EditContext { get; set; }
		/// <summary>
		/// Each read runs every registered validator and refreshes the message store, giving false
		/// if any field fails.
		/// </summary>
		public bool IsValid { get => EditContext.Validate(); }

		protected bool? ValidResult { get; set; }	//	Deliberately left uninitialized
		/// <summary>
		/// Only an explicit true gives black. The null set by an invalid submit gives red.
		/// </summary>
		protected string ValidationTextColor { get => ValidResult == true ? "black" : "red"; }
		protected string FormValidationState { get; set; }

		protected override void OnInitialized()
		{
			// Logs -1 as the id when no step was passed.
			Logger.LogInformation("In Parametros.OnInitialized; PasoId={PasoId}", Paso?.PasoId ?? -1);
			ParametrosHelper.SetCultureInfo("es");
			base.OnInitialized();

			// The form model is this component, so validation runs against its own properties. It
			// is created before the null check on Paso, so IsValid has a context even without a
			// step.
			EditContext = new EditContext(this);

			if (Paso == null)
				return;

			// Paired with the unsubscribe in ReleaseResources.
			Paso.PropertyChanged += OnPropertyChanged;
		}

		public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			// Adapts the event signature to the string overload, which the interface callers can
			// also use directly.
			OnPropertyChanged(sender, e.PropertyName);
        }

		public void OnPropertyChanged(object sender, string propertyName)
		{
			Logger.LogTrace("In Parametros.OnPropertyChanged; sender={sender}; IsDisposed={IsDisposed}; property={e}; IsBussy={IsBussy}", sender, IsDisposed, propertyName, Paso.IsBussy);
			// Skips re-rendering while the step is busy, once it is processed, or after disposal.
			// InvokeAsync dispatches StateHasChanged to the renderer's context, because the event
			// may be raised elsewhere.
			if (!Paso.IsBussy && !IsDisposed && !Paso.IsProcessed)
				InvokeAsync(StateHasChanged);
		}

		public override void ReleaseResources()
		{
			// The null check matches OnInitialized, which subscribes only when a step was given.
			if (Paso != null)
				Paso.PropertyChanged -= OnPropertyChanged;
			base.ReleaseResources();
		}

        /// <summary>
        /// Only re-renders, and only when the caller asks for it.
        /// </summary>
        protected override void RefreshData(bool stateHasChanged)
        {
			if(stateHasChanged)
				InvokeAsync(StateHasChanged);            
        }

        public void OnVerifyParameters() => OnVerifyParameters(Paso, false);
        /// <summary>
        /// Returns null when no ReglasHandler is set. The parameterless overload drops the result
        /// and passes onlyUpdateValues as false.
        /// </summary>
        public DefinicionParametroInfoEx OnVerifyParameters(DefinicionParametroInfoEx paso, bool onlyUpdateValues)
		{
			return ReglasHandler?.OnVerifyParameters(paso, onlyUpdateValues);
		}

		void KeyPress(KeyboardEventArgs args)
		{
			// Only a bare Enter submits the step, and only when the button could (CanProcessParameters);
			// Enter with Ctrl, Alt or Shift is left to the focused control.
			if (args.Key == "Enter" && !args.CtrlKey && !args.AltKey && !args.ShiftKey && CanProcessParameters) 
			{
				OnVerifyParameters();
			}
		}

		void HandleValidSubmit()
		{
			// Marks the form valid and clears the message before handing the step to the rules.
			ValidResult = true;
			FormValidationState = null;
			OnVerifyParameters();
		}

		void HandleInvalidSubmit()
		{
			// The null result turns the text red, and the non-blank message makes the status item
			// visible.
			ValidResult = null;
			FormValidationState = "Debe ingresar los datos solicitados";
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Nothing renders before initialization, without a step, or after disposal.
			if (!Initialized || Paso == null || IsDisposed)
				return;

			// Sequence numbers are fixed literals, so the diff can match frames across renders.
			// Loop bodies reuse the same numbers on each pass, so groups are matched by position.
			builder.OpenComponent<EditForm>(0);
			builder.AddComponentParameter(1, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
			builder.AddComponentParameter(2, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInvalidSubmit));
			builder.AddComponentParameter(3, "EditContext", EditContext);
			builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(editContext => formBuilder =>
			{
				formBuilder.OpenComponent<DataAnnotationsValidator>(5);
				formBuilder.CloseComponent();
				formBuilder.AddMarkupContent(6, "\r\n        ");

				formBuilder.OpenComponent<DxFormLayout>(7);
				formBuilder.AddComponentParameter(8, "CssClass", "w-100");
				// Key presses inside the parameter layout reach KeyPress.
				formBuilder.AddComponentParameter(9, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyPress));
				formBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(layoutBuilder =>
				{
					// Alcances is tested bit by bit, so one step can show any mix of global, group
					// and individual sections.
					if ((Paso.Alcances & Alcances.Global) != 0)
					{
						layoutBuilder.OpenComponent<DxFormLayoutItem>(11);
						layoutBuilder.AddComponentParameter(12, "ColSpanMd", 12);
						layoutBuilder.AddComponentParameter(13, "CaptionPosition", CaptionPosition.Horizontal);
						layoutBuilder.AddAttribute(14, "Template", (RenderFragment<object>)(context => itemBuilder =>
						{
							itemBuilder.OpenComponent<ControlesParametros>(15);
							itemBuilder.AddComponentParameter(16, "Paso", Paso);
							itemBuilder.AddComponentParameter(17, "Parametros", Paso.ParametrosGlobales);
							itemBuilder.AddComponentParameter(18, "Owner", this);
							itemBuilder.CloseComponent();
						}));
						layoutBuilder.CloseComponent();
					}

					if ((Paso.Alcances & Alcances.Grupal) != 0)
					{
						// A group gets a section only if at least one of its parameters passes the
						// predicate returned by GetParametrosMostrar for this step.
						foreach (var grupo in Paso.ParametrosGrupales.Where(x => x.Value.Any(ParametrosHelper.GetParametrosMostrar(Paso))))
						{
							layoutBuilder.OpenComponent<DxFormLayoutGroup>(19);
							// A group with no name gets an empty caption.
							layoutBuilder.AddComponentParameter(20, "Caption", grupo.Key.NombreDefinicionAgrupacion ?? "");
							layoutBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(groupBuilder =>
							{
								groupBuilder.OpenComponent<DxFormLayoutItem>(22);
								groupBuilder.AddComponentParameter(23, "ColSpanMd", 12);
								groupBuilder.AddAttribute(24, "Template", (RenderFragment<object>)(context => gridBuilder =>
								{
									gridBuilder.OpenComponent<ControlesParametrosGrid>(25);
									gridBuilder.AddComponentParameter(26, "Paso", Paso);
									gridBuilder.AddComponentParameter(27, "Owner", this);
									gridBuilder.AddComponentParameter(28, "GrupoInfo", grupo.Key);
									gridBuilder.AddComponentParameter(29, "TipoAlcance", TipoAlcance.Grupal);
									gridBuilder.CloseComponent();
								}));
								groupBuilder.CloseComponent();
							}));
							layoutBuilder.CloseComponent();
						}
					}

					// The individual section also needs at least one individual parameter, so an
					// empty list shows nothing.
					if ((Paso.Alcances & Alcances.Individual) != 0 && Paso.ParametrosIndividuales.Count > 0)
					{
						layoutBuilder.OpenComponent<DxFormLayoutGroup>(30);
						layoutBuilder.AddComponentParameter(31, "Caption", "Información de riesgos asegurados");
						layoutBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(groupBuilder =>
						{
							groupBuilder.OpenComponent<DxFormLayoutItem>(33);
							groupBuilder.AddComponentParameter(34, "ColSpanMd", 12);
							groupBuilder.AddAttribute(35, "Template", (RenderFragment<object>)(context => gridBuilder =>
							{
								gridBuilder.OpenComponent<ControlesParametrosGrid>(36);
								gridBuilder.AddComponentParameter(37, "Paso", Paso);
								gridBuilder.AddComponentParameter(38, "Owner", this);
								gridBuilder.AddComponentParameter(39, "TipoAlcance", TipoAlcance.Individual);
								gridBuilder.AddComponentReferenceCapture(40, value => ControlesParametrosGrid = (ControlesParametrosGrid)value);
								gridBuilder.CloseComponent();
							}));
							groupBuilder.CloseComponent();
						}));
						layoutBuilder.CloseComponent();
					}
				}));
				formBuilder.CloseComponent();
				formBuilder.AddMarkupContent(41, "\r\n\r\n        ");

				formBuilder.OpenComponent<DxFormLayout>(42);
				formBuilder.AddComponentParameter(43, "CaptionPosition", CaptionPosition.Horizontal);
				formBuilder.AddComponentParameter(44, "CssClass", "w-100");
				formBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(layoutBuilder =>
				{
					layoutBuilder.OpenComponent<DxFormLayoutItem>(46);
					layoutBuilder.AddAttribute(47, "Template", (RenderFragment<object>)(context => itemBuilder =>
					{
						itemBuilder.OpenComponent<DxButton>(48);
						// Reading the label applies its side effects before Visible and Enabled
						// are read below. On a finished final step, the same render therefore
						// already hides and disables the button.
						itemBuilder.AddComponentParameter(49, "Text", VerifyParametersButtonText);
						itemBuilder.AddComponentParameter(50, "RenderStyle", ButtonRenderStyle.Primary);
						// A click calls OnVerifyParameters directly, not through form submit, so
						// ValidResult and FormValidationState keep their previous values.
						itemBuilder.AddComponentParameter(51, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnVerifyParameters)));
						itemBuilder.AddComponentParameter(52, "Visible", ShowVerifyParametersButton);
						itemBuilder.AddComponentParameter(53, "Title", "Validar los datos ingresados y obtener resultados a partir de esa información");
						itemBuilder.AddComponentParameter(54, "IconCssClass", "fas fa-check button-icon");
						itemBuilder.AddComponentParameter(55, "Enabled", CanProcessParameters);
						itemBuilder.CloseComponent();
					}));
					layoutBuilder.CloseComponent();
					layoutBuilder.AddMarkupContent(56, "\r\n            ");

					layoutBuilder.OpenComponent<DxFormLayoutItem>(57);
					layoutBuilder.AddComponentParameter(58, "ColSpanMd", 12);
					layoutBuilder.AddAttribute(59, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
					{
						itemBuilder.OpenComponent<ValidationSummary>(60);
						itemBuilder.CloseComponent();
					}));
					layoutBuilder.CloseComponent();
					layoutBuilder.AddMarkupContent(61, "\r\n            ");

					layoutBuilder.OpenComponent<DxFormLayoutItem>(62);
					layoutBuilder.AddComponentParameter(63, "ColSpanMd", 12);
					layoutBuilder.AddComponentParameter(64, "BeginRow", true);
					// The message shows after an invalid submit and stays until a valid submit
					// clears it.
					layoutBuilder.AddComponentParameter(65, "Visible", !string.IsNullOrWhiteSpace(FormValidationState));
					layoutBuilder.AddAttribute(66, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
					{
						itemBuilder.OpenElement(67, "p");
						itemBuilder.AddAttribute(68, "style", "color: " + ValidationTextColor);
						itemBuilder.OpenElement(69, "b");
						itemBuilder.AddContent(70, FormValidationState);
						itemBuilder.CloseElement();
						itemBuilder.CloseElement();
					}));
					layoutBuilder.CloseComponent();
				}));
				formBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
