using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Kernel.API;
using Kernel.Helpers;
using Kernel.Helpers.Extensions;
using KernelWebAPI = Kernel.WebAPI;
using KernelWebApp = Kernel.WebApp;

namespace Kernel.Core;

/// <summary>
/// Métodos de extensión para <see cref="IServiceCollection"/> <br/>
/// Clase para configurar los servicios del contenedor de servicios utilizado por WEB API,
/// este se utiliza antes de que <see cref="IServiceCollection"/> sea creado por Host.CreateDefaultBuilder() <br/>
/// </summary>
public static class ServicesExtensions
{
    /// <summary>
    /// Configura el contenedor de servicios (de Microsoft.Extensions.DependencyInjection.ServiceCollection) utilizado por WEB API.
    /// </summary>
    /// <returns></returns>
    public static Microsoft.Extensions.DependencyInjection.IServiceCollection ConfigureServices(this Microsoft.Extensions.DependencyInjection.IServiceCollection services, IEnumerable<ServiceDescriptor> serviceDescriptors)
    {
        // The lock only guards against other callers that lock on the same collection.
        lock (services)
        {
            foreach (var descriptor in serviceDescriptors.ToList())
            {
                // Duplicates are detected as EsElMismo describes.
                if (!services.Any(x => EsElMismo(x, descriptor)))
                {
                    try
                    {
                        services.Add(descriptor);
                    }
                    catch (Exception ex)
                    {
                        // Logged and rethrown, so a failure stops the whole batch, with earlier
                        // descriptors already added.
                        Console.WriteLine($"Error al configurar el servicio {descriptor.ServiceType.Name} con implementación {descriptor.ImplementationType?.FullName}: {ex.Message}");
                        throw;
                    }
                }
            }
        }
        return services;
    }

    /// <summary>
    /// Elimina del contenedor de servicios (de Microsoft.Extensions.DependencyInjection.ServiceCollection) los servicios indicados.
    /// </summary>
    /// <returns></returns>
    public static Microsoft.Extensions.DependencyInjection.IServiceCollection RemoveServices(this Microsoft.Extensions.DependencyInjection.IServiceCollection services, IEnumerable<ServiceDescriptor> serviceDescriptors)
    {
        lock (services)
        {
            foreach (var descriptor in serviceDescriptors.ToList())
            {
                // The match is the same as when it was added, and the registered descriptor that
                // matches is the one removed, whichever instance the caller passes.
                var registered = services.FirstOrDefault(x => EsElMismo(x, descriptor));
                if (registered != null)
                {
                    services.Remove(registered);
                }
            }
        }
        return services;
    }

    /// <summary>
    /// A registered descriptor matches by implementation full name and service short name; a
    /// descriptor without an ImplementationType (a factory or an instance) matches only itself.
    /// </summary>
    private static bool EsElMismo(ServiceDescriptor registrado, ServiceDescriptor descriptor) =>
        descriptor.ImplementationType == null ? registrado == descriptor
            : registrado.ImplementationType?.FullName == descriptor.ImplementationType.FullName
            && registrado.ServiceType?.Name == descriptor.ServiceType.Name;

    /// <summary>
    /// Crea el método <see cref="ServiceCollectionServiceExtensions.AddScoped{TService}(IServiceCollection, Func{IServiceProvider, TService})"/>
    /// para cada tipo.
    /// </summary>
    /// <param name="types"></param>
    /// <returns></returns>
    public static IEnumerable<ServiceDescriptor> GetScopedServiceDescriptors<T>(params System.Type[] types)
    {
        var result = new List<ServiceDescriptor>();
        foreach (var type in types.ToList())
        {
            // Every listed service type is mapped to the single implementation T with a scoped
            // lifetime.
            result.Add(ServiceDescriptor.Scoped(type, typeof(T)));
        }
        return result;
    }

    /// <summary>
    /// Configura los servicios comunes para la WEB APP.
    /// </summary>
    /// <typeparam name="TStartup">Tipo de clase que incializa el proyecto, en el proyecto kernel utilizar WebAPIStartup</typeparam>
    /// <param name="services"></param>
    /// <param name="startup">La clase que incializa el proyecto, en el proyecto kernel utilizar WebAPIStartup</param>
    public static Microsoft.Extensions.DependencyInjection.IServiceCollection AddKernelWebAppServices<TStartup>(this Microsoft.Extensions.DependencyInjection.IServiceCollection services, TStartup startup)
        where TStartup : class, KernelWebApp.IKernelWebApp, IHttpClientErrorPolicy
    {
        services.Configure<ServiceSettings>(startup.Configuration.GetSection("ServiceSettings"));
        // The check is registered under the name "KernelWebAPI".
        services.AddHealthChecks().AddCheck<ExternalEndpointHealthCheck>("KernelWebAPI"); // Agregar el health check
        // Resolving IHttpClientErrorPolicy yields the web-app plugins manager, which must be
        // registered as well; AddCommonKernelServices below registers it.
        services.AddTransient<IHttpClientErrorPolicy>(x => x.GetRequiredService<KernelWebApp.PluginsManagerWebApp>()); // Se implementa lógica que depende del framework.
        services.AddSingleton<Core.Security.TokensManager>(); // Las sesiones que HttpClientServices envía al backend.
        StartupExtensions.AddHttpClient<API.HttpClientServices>(services, startup);
        return AddCommonKernelServices<TStartup, KernelWebApp.IKernelWebApp, KernelWebApp.PluginsManagerWebApp>(services, startup);
    }

    /// <summary>
    /// Configura los servicios comunes para la Web API.
    /// </summary>
    /// <typeparam name="TStartup">Tipo de clase que incializa el proyecto, en el proyecto kernel utilizar WebAPIStartup</typeparam>
    /// <param name="services"></param>
    /// <param name="startup">La clase que incializa el proyecto, en el proyecto kernel utilizar WebAPIStartup</param>
    public static Microsoft.Extensions.DependencyInjection.IServiceCollection AddKernelWebAPIServices<TStartup>(this Microsoft.Extensions.DependencyInjection.IServiceCollection services, TStartup startup) where TStartup : class, KernelWebAPI.IKernelWebAPI
    {
        // Forwards to the TStartup singleton registered in AddCommonKernelServices, so both
        // resolve to the same instance.
        services.AddSingleton<KernelWebAPI.IKernelWebAPI>(x => x.GetRequiredService<TStartup>());
        return AddCommonKernelServices<TStartup, KernelWebAPI.IKernelWebAPI, KernelWebAPI.PluginsManagerWebAPI>(services, startup);
    }

    /// <summary>
    /// Configura los servicios comunes para la WEB APP o WEB API.
    /// </summary>
    /// <typeparam name="TStartup">Tipo de clase que incializa el proyecto, en el proyecto kernel utilizar KernelWebApp o KernelWebAPI</typeparam>
    /// <typeparam name="TKernelApp">Tipo de clase que devuelve <see cref="IKernelApp"/>, en el proyecto kernel utilizar KernelWebAPI o KernelWebApp</typeparam>
    /// <typeparam name="TPluginsManager">Tipo de clase que devuelve <see cref="PluginsManager"/>, en el proyecto kernel utilizar KernelWebAPI o KernelWebApp</typeparam>
    /// <param name="services"></param>
    /// <param name="startup"></param>
    /// <returns></returns>
    internal static Microsoft.Extensions.DependencyInjection.IServiceCollection AddCommonKernelServices<TStartup, TKernelApp, TPluginsManager>(this Microsoft.Extensions.DependencyInjection.IServiceCollection services, TStartup startup)
        where TStartup : class, IKernelApp, TKernelApp
        where TKernelApp : class
        where TPluginsManager: PluginsManager
    {
        services.AddHttpContextAccessor();
        // The instance registered here is the one that all the forwarding registrations below
        // resolve.
        services.AddSingleton(startup); // TStartup.
        services.AddSingleton<API.Services>(); // Almacena los endpoints de la API.
        services.AddScoped<Plugins.Services>(); // Servicios del Kernel que dependen del Jsruntime.
        services.AddSingleton<IKernelApp>(x => x.GetRequiredService<TStartup>());
        services.AddSingleton<TKernelApp>(x => x.GetRequiredService<TStartup>()); // KernelWebAPI o KernelWebApp.
        // The concrete manager is the only real singleton; the base PluginsManager registration
        // forwards to it so both resolve to the same instance.
        services.AddSingleton<TPluginsManager>(); // KernelWebAPI o KernelWebApp.
        services.AddSingleton<PluginsManager>(x => x.GetRequiredService<TPluginsManager>()); // KernelWebAPI o KernelWebApp.
        return services;
    }
}
