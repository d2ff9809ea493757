/*
 * Base startup for a kernel application. A derived class supplies the logger, services and plugin
 * manager. StartApplication sets up request localization from a fixed culture list, applies the
 * configured culture, then starts the plugins. EndApplication only logs.
 */
namespace Kernel.Core;

using global::Kernel.Helpers.Extensions;
using System.Globalization;


/// <summary>
/// The order matters: StartApplication takes the first entry, es-CO, as the default request
/// culture.
/// </summary>
internal class SupportedCultures
{
	public static CultureInfo[] Cultures { get; } = [
		new ("es-CO"),
		new ("es"),
		new ("en")
	];
}

public abstract class Startup<TStartup> : IKernelApp where TStartup : IKernelApp
{
	protected Startup(IConfiguration configuration)
	{
		Configuration = configuration;
	}

	public IConfiguration Configuration { get; }

	/// <summary>
	/// A derived class must set this before StartApplication or EndApplication runs, because both
	/// log through it without a null check.
	/// </summary>
	public ILogger Logger { get; protected set; }

	public IServiceProvider ApplicationServices { get; protected set; }

	public API.Services KernelAPI { get; protected set; }

	public IServiceCollection ServiceCollection { get; protected set; }

	public virtual Type[] GetSharedTypesToInclude()
	{
		var additionalSharedTypes = new List<Type>();

		return [.. additionalSharedTypes];
	}

	public virtual void StartApplication(IApplicationBuilder app)
	{
		var culture = CultureInfo.CurrentCulture;
		var applicationInsightsIsEnabled = Configuration.GetValue<bool>("ApplicationInsights:IsEnabled", true);
		var cultureName = Configuration.GetValue<string>("Culture", "es-CO");

		Logger.LogInformation(
			"In StartApplication. CurrentCulture={culture}; Culture={cultureName}; ApplicationInsightsIsEnabled={applicationInsightsIsEnabled}",
			culture.Name,
			cultureName,
			applicationInsightsIsEnabled);

		var supportedCultures = SupportedCultures.Cultures.Select(x => x.Name).ToArray();

		// The request default is always supportedCultures[0], whatever the Culture setting read
		// above holds.
		var localizationOptions = new RequestLocalizationOptions()
			.SetDefaultCulture(supportedCultures[0])
			.AddSupportedCultures(supportedCultures)
			.AddSupportedUICultures(supportedCultures);

		app.UseRequestLocalization(localizationOptions);
		Configuration.SetCulture(cultureName, true);
		PluginsManager.StartPlugins();
	}

    public virtual void EndApplication()
    {
        Logger.LogInformation("In EndApplication");
    }

	protected abstract PluginsManager PluginsManager { get; }

}
