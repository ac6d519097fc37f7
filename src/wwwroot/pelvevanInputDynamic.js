// Inputs that must not contain white space (names, identifiers).
(function () {
    "use strict";

    function strip(input) {
        if (/\s/.test(input.value)) {
            var caret = input.selectionStart;
            var before = input.value.slice(0, caret).replace(/\s/g, "").length;
            input.value = input.value.replace(/\s/g, "");
            try { input.setSelectionRange(before, before); } catch (e) { /* type without caret */ }
            input.dispatchEvent(new Event("input", { bubbles: true }));
        }
    }

    // Blocks the space key and removes white space from pasted or dropped text in every input
    // inside (or being) an element with the given class. Attached once per element.
    function preventSpaceInput(className) {
        document.querySelectorAll("." + className).forEach(function (element) {
            var inputs = element.matches("input, textarea") ? [element] : element.querySelectorAll("input, textarea");
            inputs.forEach(function (input) {
                if (input.dataset.noSpace === "true") return;
                input.dataset.noSpace = "true";
                input.addEventListener("keydown", function (e) {
                    if (e.key === " " || e.code === "Space") e.preventDefault();
                });
                input.addEventListener("input", function () { strip(input); });
            });
        });
    }

    window.preventSpaceInput = preventSpaceInput;
})();

// Saves bytes sent from .NET as a file: { bytes: base64 string or number array, fileName, contentType? }.
// Returns true when the download was started.
window.downloadFromByteArray = function (options) {
    try {
        var data = options.bytes;
        var bytes;
        if (typeof data === "string") {
            var binary = atob(data);
            bytes = new Uint8Array(binary.length);
            for (var i = 0; i < binary.length; i++) bytes[i] = binary.charCodeAt(i);
        } else {
            bytes = new Uint8Array(data);
        }
        var blob = new Blob([bytes], { type: options.contentType || "application/octet-stream" });
        var url = URL.createObjectURL(blob);
        var link = document.createElement("a");
        link.href = url;
        link.download = options.fileName || "download";
        document.body.appendChild(link);
        link.click();
        link.remove();
        setTimeout(function () { URL.revokeObjectURL(url); }, 1000);
        return true;
    } catch (e) {
        console.error(e);
        return false;
    }
};
