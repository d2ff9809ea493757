/*
 * Stores the chosen request culture in the standard ASP.NET Core localization cookie, then
 * redirects the browser to a local address.
 */
using Microsoft.AspNetCore.Mvc;

namespace PruebaConcepto.Controllers
{
    /// <summary>
    /// A null culture skips the cookie but still redirects, leaving any existing culture cookie as
    /// it was.
    /// </summary>
    [Route("[controller]/[action]")] public class CultureController : Controller { public IActionResult SetCulture(string? culture, string redirectUri) { if (culture != null) HttpContext.Response.Cookies.Append(Microsoft.AspNetCore.Localization.CookieRequestCultureProvider.DefaultCookieName, Microsoft.AspNetCore.Localization.CookieRequestCultureProvider.MakeCookieValue(new Microsoft.AspNetCore.Localization.RequestCulture(culture))); return LocalRedirect(redirectUri); } }
}
