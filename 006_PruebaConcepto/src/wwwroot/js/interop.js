// Funciones que el código llama por IJSRuntime.

window.JSInterops = {
    ReadCookie: function (name) {
        const prefix = encodeURIComponent(name) + "=";
        const cookie = document.cookie.split("; ").find(c => c.startsWith(prefix));
        return cookie ? decodeURIComponent(cookie.substring(prefix.length)) : "";
    },
    WriteCookie: function (name, value, days) {
        const expires = new Date(Date.now() + days * 864e5).toUTCString();
        document.cookie = encodeURIComponent(name) + "=" + encodeURIComponent(value) + "; expires=" + expires + "; path=/";
    }
};

// Envía a PasteAwareComponent (método "Pasted") lo pegado dentro del elemento: una entrada con cada
// tipo de contenido del portapapeles y su texto.
window.BlazorClipboadInterop = {
    ListeningForPasteEvents: function (element, dotNetObject) {
        element.addEventListener("paste", function (e) {
            const item = {};
            for (const type of e.clipboardData.types) {
                if (type.startsWith("text/"))
                    item[type] = e.clipboardData.getData(type);
            }
            dotNetObject.invokeMethodAsync("Pasted", [item]);
        });
    }
};

// Pone el texto de ayuda en el encabezado de la columna (índice desde 0) de la tabla con ese id.
window.enableTooltips = function (gridId, index, tooltip) {
    const header = document.querySelectorAll("#" + CSS.escape(gridId) + " th")[index];
    if (header)
        header.title = tooltip;
    return tooltip;
};
