/*
 * Extension methods that read and write browser cookies by calling JavaScript functions;
 * ReadCookie writes the resolved value back through WriteCookie.
 */
using Microsoft.JSInterop;

namespace PruebaConcepto.Helpers
{
    public static class JSRuntimeHelper
    {
        public static async Task<string> ReadCookie(this IJSRuntime JSRuntime, string cookieName, string defaultValue)
        {
            string? cookieValue = await JSRuntime.InvokeAsync<string>("JSInterops.ReadCookie", cookieName);
            // Any value other than the default is written back; an empty or null value becomes the
            // default first.
            if (cookieValue != defaultValue)
            {
                cookieValue = string.IsNullOrEmpty(cookieValue) ? defaultValue : cookieValue;
                JSRuntime.WriteCookie(cookieName, cookieValue);
            }
            return cookieValue ?? defaultValue;
        }
        /// <summary>
        /// Returns void, so ReadCookie continues without waiting for this write.
        /// </summary>
        public static async void WriteCookie(this IJSRuntime JSRuntime, string cookieName, string value)
        {
            await JSRuntime.InvokeVoidAsync("JSInterops.WriteCookie", cookieName, value, 365);
        }
    }
}
