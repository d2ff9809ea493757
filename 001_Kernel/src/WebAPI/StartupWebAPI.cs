/*
 * Web API startup run by the host in two phases. ConfigureServices registers identity, JWT bearer
 * authentication and optional telemetry only when the derived startup implements
 * IAuthorizeHandler; in every case it then registers kernel, dispatcher, plugin and MVC services.
 * Configure runs afterwards. It stores the logger, the kernel services and the plugins manager,
 * resolves the JWT configuration, and builds the pipeline in order: HTTPS redirection, application
 * start, routing, authentication, authorization, antiforgery, controller endpoints and an optional
 * listener.
 */
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using System.Text;

using Kernel.Core;
using Kernel.Core.Security;

namespace Kernel.WebAPI;

public class StartupWebAPI<TStartup> : Startup<TStartup>, IKernelWebAPI where TStartup : IKernelWebAPI
{
    private PluginsManagerWebAPI? _pluginsManagerWebAPI = null;
    private JWTConfiguration? _jwtConfiguration = null;

    #region Protected Properties

    /// <summary>
    /// Remains null until Configure assigns the injected manager.
    /// </summary>
    protected override PluginsManager? PluginsManager => _pluginsManagerWebAPI;

    #endregion Protected Properties

    #region Public Constructors

    public StartupWebAPI(IConfiguration configuration) : base(configuration)
    {
    }

    #endregion Public Constructors

    #region Public Properties

    public IMvcBuilder? MvcBuilder { get; protected set; }

    #endregion Public Properties

    #region Public Methods

    // This method gets called by the runtime. Use this method to add services to the container.
    public virtual void ConfigureServices(IServiceCollection services)
    {
        ServiceCollection = services;

        // Startups that do not implement IAuthorizeHandler get no identity, JWT or telemetry
        // services.
        if (this is IAuthorizeHandler)
        {
            // Telemetry is added only when the flag, which defaults to false, is true and a
            // non-blank connection string is present.
            var applicationInsightsEnabled = Configuration.GetValue<bool>("ApplicationInsights:IsEnabled", false);
            string? connectionString = Configuration["ApplicationInsights:ConnectionString"];
            if (applicationInsightsEnabled && !string.IsNullOrWhiteSpace(connectionString))
                services.AddApplicationInsightsTelemetry();

            services.AddScoped<NEUserStore>();
            // The store is registered twice, scoped as itself and transient behind IUserStore, so
            // the two registrations resolve separate instances.
            services.AddTransient<Microsoft.AspNetCore.Identity.IUserStore<Core.Security.ApplicationUser>, Core.Security.NEUserStore>();

            services.AddIdentityCore<ApplicationUser>().AddDefaultTokenProviders();

            services.Configure<Microsoft.AspNetCore.Identity.IdentityOptions>(options => {
                options.SignIn.RequireConfirmedAccount = false;
                options.SignIn.RequireConfirmedEmail = false;
                options.SignIn.RequireConfirmedPhoneNumber = false;
                options.Password.RequireDigit = false;
                options.Password.RequiredLength = 1;
                });

            // Making bearer both the authenticate and the challenge scheme means a request without
            // a valid token is answered with a bearer challenge.
            services.AddAuthentication(x =>
                    {
                        x.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
                        x.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
                    })
                .AddJwtBearer(options =>
                {
                    // SaveToken keeps the raw token in the authentication properties, where later
                    // request code can read it.
                    options.SaveToken = true;
                    options.RequireHttpsMetadata = false;
                    // Signature, issuer, audience and lifetime are all checked. Audiences and
                    // issuers come from _jwtConfiguration, and the signing key is the UTF-8 bytes
                    // of the JWT:Secret setting. A ClockSkew of one second makes tokens expire
                    // almost exactly at their expiry time, instead of allowing the library's
                    // five-minute default.
                    options.TokenValidationParameters = new TokenValidationParameters()
                    {
                        ValidateIssuerSigningKey = true,
                        ValidateIssuer = true,
                        ValidateAudience = true,
                        ValidAudiences = _jwtConfiguration!.GetValidAudiences(),
                        ValidIssuers = _jwtConfiguration.GetValidIssuers(),
                        IssuerSigningKey = new SymmetricSecurityKey(
                        Encoding.UTF8.GetBytes(Configuration["JWT:Secret"]!)),
                        ValidateLifetime = true,
                        ClockSkew = TimeSpan.FromSeconds(1)
                    };
                });
            services.AddTransient<NEUserManager>();

            services.AddTransient<JWTConfiguration>();
        }

        services.AddKernelWebAPIServices(this);

        services.AddTransient<Dispatcher>();
        // Lets the routes of plugins loaded at run time reach MVC.
        services.AddSingleton<Microsoft.AspNetCore.Mvc.Infrastructure.IActionDescriptorChangeProvider>(DynamicActionDescriptorChangeProvider.Instance);
        services.AddScoped<Plugins.Services>();
        services.AddControllers();
        // MvcBuilder stays null until this method runs; afterwards it lets derived startups extend
        // the MVC setup.
        MvcBuilder = services.AddMvc();
    }

    // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
    public virtual void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<TStartup> logger, API.Services kernelAPIServices,
        PluginsManagerWebAPI pluginsManagerWebAPI, IHostApplicationLifetime applicationLifetime)
    {
        // These values arrive by injection from the host, which builds the container between the
        // two phases.
        Logger = logger;
        KernelAPI = kernelAPIServices;
        ApplicationServices = app.ApplicationServices;
        _pluginsManagerWebAPI = pluginsManagerWebAPI;
        // Resolved here rather than in ConfigureServices because the container exists only now;
        // the bearer options read it later. It is registered only for IAuthorizeHandler startups.
        if (this is IAuthorizeHandler)
            _jwtConfiguration = app.ApplicationServices.GetRequiredService<JWTConfiguration>();

        // The detailed exception page is shown only in the Development environment.
        if (env.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }

        app.UseHttpsRedirection();

        // EndApplication runs when the host begins to stop.
        applicationLifetime.ApplicationStopping.Register(EndApplication);

        // Adds request localization, which must run before routing and the endpoints, then starts the plugins.
        StartApplication(app);

        // Authentication and authorization come after routing so they can see the selected
        // endpoint, and before UseEndpoints so they run before any controller.
        app.UseRouting();

        app.UseAuthentication();
        // Authorization is added only for startups that registered the identity and JWT services
        // above.
        if (this is IAuthorizeHandler)
            app.UseAuthorization();
        // Razor component endpoints of the host app need it between routing and the endpoints.
        app.UseAntiforgery();
        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
        });

        // The listener is added after the endpoints, and only for startups that implement
        // IListenerHandler.
        if (this is IListenerHandler)
            app.UseWebAPIListener();
    }

    #endregion Public Methods
}
