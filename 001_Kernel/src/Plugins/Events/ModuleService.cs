using System;
using System.Linq.Expressions;

namespace Kernel.Plugins.Events;

/// <summary>
/// Representa a un modelo de módulo y un servicio, se utiliza en los <see cref="WebService"/>.
/// </summary>
public class ModuleService : IEquatable<ModuleService>
{
    /// <summary>
    /// Obtiene el módulo.
    /// </summary>
    public string Module { get; }

    /// <summary>
    /// Obtiene el servicio.
    /// </summary>
    public string Service { get; }

    /// <summary>
    /// Obtiene el permiso necesario para acceder al servicio, si es -1 no se verifica.
    /// </summary>
    public int PermissionId { get; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="module"></param>
    /// <param name="service"></param>
    /// <param name="permissionId"></param>
    /// <param name="eventName"></param>
    public ModuleService(string module, string service, int permissionId, string eventName)
    {
        // Used when the event name must differ from module + service.
        Module = module;
        Service = service;
        PermissionId = permissionId;
        EventName = eventName;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public ModuleService(string module, string service, int permissionId = -1)
    {
        Module = module;
        Service = service;
        PermissionId = permissionId;
        // The default event name is the plain concatenation, e.g. "Access" + "Login" gives
        // "AccessLogin" with no separator.
        EventName = module + service;
    }

    /// <summary>
    /// Crea un modelo de módulo y un servicio, se utiliza en los <see cref="WebService"/>.
    /// </summary>
    /// <typeparam name="TModule"></typeparam>
    /// <typeparam name="TService"></typeparam>
    /// <param name="moduleExpression">Ejemplo: () => SecurityModules.Access</param>
    /// <param name="serviceExpression"> Ejemplo: () => SecurityServices.BasicIsNotLogged</param>
    /// <param name="eventName"></param>
    public static ModuleService Create<TModule, TService>(Expression<Func<TModule>> moduleExpression, Expression<Func<TService>> serviceExpression, string eventName)
    {
        // The permission id is the sum of both enum values, e.g. module 100 plus service 5 gives
        // 105.
        var permissionId = 0;
        var module = string.Empty;
        var service = string.Empty;
        // Only constant enum bodies count; a closure or member access leaves the part empty and
        // the method returns null.
        if (moduleExpression.Body is ConstantExpression moduleExpressionBody)
        {
            var value = moduleExpressionBody.Value;
            if (value != null && moduleExpressionBody.Type.IsEnum)
            {
                module = value.ToString();
                permissionId += (int)value;
            }
        }
        if (serviceExpression.Body is ConstantExpression serviceExpressionBody)
        {
            var value = serviceExpressionBody.Value;
            if (value != null && serviceExpressionBody.Type.IsEnum)
            {
                service = value.ToString();
                permissionId += (int)value;
            }
        }
        // null is returned unless both names are present and the summed id is positive.
        if (!string.IsNullOrEmpty(module) && !string.IsNullOrEmpty(service) && permissionId > 0)
        {
            return new ModuleService(module, service, permissionId, eventName);
        }
        return null;
    }

    /// <inheritdoc/>
    public override string ToString() => Module + '/' + Service;

    /// <summary>
    /// Método implicito.
    /// </summary>
    /// <param name="moduleService"></param>
    public static implicit operator string(ModuleService moduleService) => moduleService.ToString();

    /// <summary>
    /// Método implicito.
    /// </summary>
    /// <param name="moduleService"></param>
    public static implicit operator int(ModuleService moduleService) => moduleService.PermissionId;

    /// <inheritdoc/>
    public static bool operator ==(ModuleService moduleService1, ModuleService moduleService2) => moduleService1?.ToString() == moduleService2?.ToString();

    /// <inheritdoc/>
    public static bool operator !=(ModuleService moduleService1, ModuleService moduleService2) => moduleService1?.ToString() != moduleService2?.ToString();

    /// <summary>
    /// Obtiene el nombre del tipo del evento.<br/>
    /// </summary>
    public string EventName { get; }

    /// <inheritdoc/>
    public bool Equals(ModuleService other) => other is not null && ToString() == other.ToString();

    /// <inheritdoc/>
    public override bool Equals(object obj) => Equals(obj as ModuleService);

    /// <inheritdoc/>
    public override int GetHashCode() => ToString().GetHashCode();
}
