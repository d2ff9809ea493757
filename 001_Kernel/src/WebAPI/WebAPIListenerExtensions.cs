namespace Kernel.WebAPI;

public static class WebAPIListenerExtensions
{
    /// <summary>
    /// Atiende con <see cref="Dispatcher"/> las peticiones que llegan a los servicios web de los
    /// plugins; las demás siguen su camino.
    /// </summary>
    public static IApplicationBuilder UseWebAPIListener(this IApplicationBuilder app) =>
        app.Use(async (context, next) =>
        {
            if (!await context.RequestServices.GetRequiredService<Dispatcher>().DispatchAsync(context))
                await next(context);
        });
}
