// TabbedProductSets' module: tells the component whether its tab strip overflows (so it shows the
// scroll buttons), scrolls the strip, and brings the product list into view.
const observers = new Map();

export function addOverflowEventListener(tabs, componentId, dotnetReference) {
    if (!tabs) {
        return;
    }
    let last = null;
    const report = () => {
        const overflown = tabs.scrollWidth > tabs.clientWidth + 1;
        if (overflown !== last) {
            last = overflown;
            dotnetReference.invokeMethodAsync('OnOverflow', overflown);
        }
    };
    const observer = new ResizeObserver(report);
    observer.observe(tabs);
    observers.set(componentId, observer);
    report();
}

export function removeOverflowEventListener(componentId) {
    const observer = observers.get(componentId);
    if (observer) {
        observer.disconnect();
        observers.delete(componentId);
    }
}

export function scrollTabs(direction) {
    for (const tabs of document.querySelectorAll('.tabs__tabs')) {
        tabs.scrollBy({ left: direction * tabs.clientWidth / 2, behavior: 'smooth' });
    }
}

export function scrollIntoView(element) {
    if (element && element.scrollIntoView) {
        element.scrollIntoView({ behavior: 'smooth', block: 'start' });
    }
}
