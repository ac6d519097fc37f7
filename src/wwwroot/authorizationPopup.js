// Sign-in window for testing an authorization profile (AuthorizationConnectionTest).
// connect(wrapper) binds to the element around the test button. When the wrapper says
// data-interactive="true", a click opens an empty window at once (inside the user's click, so
// popup blockers allow it); waitForAuthorization then sends it to the login address and resolves
// with "success", "blocked", "cancelled", "failed" or "expired". The sign-in page reports its
// outcome with window.opener.postMessage({ type: "pelvevan-authorization", outcome }, origin).

const windowName = "pelvevanAuthorization";
const windowFeatures = "popup=yes,width=600,height=720";

function loginUrl(ticket) {
    const value = typeof ticket === "string" ? ticket : (ticket && (ticket.url || ticket.Url || ticket.loginUrl || ticket.LoginUrl));
    if (!value) return null;
    return new URL(value, document.baseURI).href;
}

export function connect(wrapper) {
    let popup = null;
    let pending = null;

    const onClick = () => {
        if (wrapper.getAttribute("data-interactive") !== "true") return;
        if (popup && !popup.closed) return;
        popup = window.open("about:blank", windowName, windowFeatures);
    };
    wrapper.addEventListener("click", onClick, true);

    function finish(outcome) {
        if (!pending) return;
        const done = pending;
        pending = null;
        done.cleanup();
        done.resolve(outcome);
    }

    return {
        waitForAuthorization(ticket) {
            const url = loginUrl(ticket);
            if (!url) return Promise.resolve("failed");
            if (!popup || popup.closed) {
                popup = window.open(url, windowName, windowFeatures);
                if (!popup) return Promise.resolve("blocked");
            } else {
                popup.location.href = url;
            }
            finish("cancelled");
            return new Promise(resolve => {
                const onMessage = e => {
                    if (e.origin !== window.location.origin) return;
                    const data = e.data;
                    if (!data || data.type !== "pelvevan-authorization") return;
                    finish(data.outcome === "success" ? "success" : (data.outcome || "failed"));
                };
                const timer = setInterval(() => {
                    if (!popup || popup.closed) finish("cancelled");
                }, 500);
                window.addEventListener("message", onMessage);
                pending = {
                    resolve,
                    cleanup() {
                        clearInterval(timer);
                        window.removeEventListener("message", onMessage);
                    }
                };
            });
        },
        close() {
            finish("cancelled");
            if (popup && !popup.closed) popup.close();
            popup = null;
        },
        dispose() {
            this.close();
            wrapper.removeEventListener("click", onClick, true);
        }
    };
}
