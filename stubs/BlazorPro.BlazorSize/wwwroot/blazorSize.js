// Stand-in for the BlazorPro.BlazorSize package, which the registry here does not serve: window.matchMedia listeners and a throttled window resize listener.
const mediaQueries = new Map();
const resizeListeners = new Map();

export function addMediaQuery(id, media, dotNetRef) {
    const list = window.matchMedia(media);
    const onChange = e => dotNetRef.invokeMethodAsync("OnMediaChanged", e.matches);
    list.addEventListener("change", onChange);
    mediaQueries.set(id, { list, onChange });
    return list.matches;
}

export function removeMediaQuery(id) {
    const entry = mediaQueries.get(id);
    if (!entry) return;
    entry.list.removeEventListener("change", entry.onChange);
    mediaQueries.delete(id);
}

export function getWindowSize() {
    return { width: window.innerWidth, height: window.innerHeight };
}

// At most one report per throttle period; it carries the size at the end of the period.
export function startResizeListener(id, dotNetRef, throttleMs) {
    stopResizeListener(id);
    const entry = { timer: null };
    entry.onResize = () => {
        if (entry.timer !== null) return;
        entry.timer = setTimeout(() => {
            entry.timer = null;
            dotNetRef.invokeMethodAsync("RaiseOnResized", getWindowSize());
        }, throttleMs);
    };
    window.addEventListener("resize", entry.onResize);
    resizeListeners.set(id, entry);
}

export function stopResizeListener(id) {
    const entry = resizeListeners.get(id);
    if (!entry) return;
    window.removeEventListener("resize", entry.onResize);
    if (entry.timer !== null) clearTimeout(entry.timer);
    resizeListeners.delete(id);
}
