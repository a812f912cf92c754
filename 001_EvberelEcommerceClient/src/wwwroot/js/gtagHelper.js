// Stand-in for Google Analytics (gtag.js), which is not loaded: an event goes to window.dataLayer in
// the form gtag() gives it there, and nowhere else.
export function triggerGTagEvent(analyticEvent) {
    window.dataLayer = window.dataLayer || [];
    window.dataLayer.push([analyticEvent.eventType, analyticEvent.eventName, analyticEvent.value || {}]);
}
