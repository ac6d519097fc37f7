// The browser side of Pelvevan.Blazor.ExtendedServices.IPelvevanJsHandler (PelvevanJsHandler.cs),
// imported as an ES module from _content/Pelvevan/pelvevanJsHandler.js.

export function confirm(message) {
    return window.confirm(message);
}

export function alert(message) {
    window.alert(message);
}

export function updateUrl(url, pushToStack) {
    if (pushToStack) {
        window.history.pushState(null, "", url);
    } else {
        window.history.replaceState(null, "", url);
    }
}

export function scrollIntoView(elementId) {
    const element = document.getElementById(elementId);
    if (element) {
        element.scrollIntoView({ behavior: "smooth", block: "nearest" });
    }
}

export async function copyToClipboard(text) {
    if (navigator.clipboard && window.isSecureContext) {
        await navigator.clipboard.writeText(text);
        return;
    }
    // Plain http (no secure context): a hidden text area and the copy command.
    const area = document.createElement("textarea");
    area.value = text;
    area.setAttribute("readonly", "");
    area.style.position = "fixed";
    area.style.left = "-9999px";
    document.body.appendChild(area);
    area.select();
    try {
        document.execCommand("copy");
    } finally {
        document.body.removeChild(area);
    }
}

export function getCookie(name) {
    const prefix = encodeURIComponent(name) + "=";
    for (const part of document.cookie.split(";")) {
        const cookie = part.trim();
        if (cookie.startsWith(prefix)) {
            return decodeURIComponent(cookie.substring(prefix.length));
        }
    }
    return null;
}

export function setCookie(name, value, sessionOnly) {
    let cookie = encodeURIComponent(name) + "=" + encodeURIComponent(value) + "; path=/; SameSite=Lax";
    if (!sessionOnly) {
        const expires = new Date();
        expires.setFullYear(expires.getFullYear() + 1);
        cookie += "; expires=" + expires.toUTCString();
    }
    document.cookie = cookie;
}

export function getLocation() {
    const l = window.location;
    return {
        href: l.href, origin: l.origin, protocol: l.protocol, host: l.host, hostname: l.hostname,
        port: l.port, pathname: l.pathname, search: l.search, hash: l.hash
    };
}

export function getScrollTop(elementId) {
    const element = document.getElementById(elementId);
    return element ? Math.round(element.scrollTop) : 0;
}

export function setScrollTop(elementId, scrollTop) {
    const element = document.getElementById(elementId);
    if (element) {
        element.scrollTop = scrollTop;
    }
}

// byte[] arrives as a Uint8Array (or, from older callers, as a base64 string).
export function downloadFileFromByteArray(fileName, content) {
    let bytes = content;
    if (typeof content === "string") {
        const binary = atob(content);
        bytes = new Uint8Array(binary.length);
        for (let i = 0; i < binary.length; i++) {
            bytes[i] = binary.charCodeAt(i);
        }
    }
    const blob = new Blob([bytes], { type: "application/octet-stream" });
    const url = URL.createObjectURL(blob);
    const anchor = document.createElement("a");
    anchor.href = url;
    anchor.download = fileName || "download";
    document.body.appendChild(anchor);
    anchor.click();
    document.body.removeChild(anchor);
    URL.revokeObjectURL(url);
}
