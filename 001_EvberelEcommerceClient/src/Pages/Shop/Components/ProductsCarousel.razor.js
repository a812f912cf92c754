// ProductsCarousel's module: gives the carousel the window's size, once at the start
// (InitializeView) and again after each resize (OnResize), so it can show one, two or three
// products.
const listeners = [];

export function resizeListener(dotnetReference) {
    let timer = null;
    const onResize = () => {
        // A drag fires many resize events; only the size it settles on is sent.
        clearTimeout(timer);
        timer = setTimeout(() => {
            // The component releases its reference just before it removes the listener, so a
            // late call can find it gone.
            dotnetReference.invokeMethodAsync('OnResize', window.innerWidth, window.innerHeight)
                .catch(() => { });
        }, 100);
    };
    window.addEventListener('resize', onResize);
    listeners.push({ onResize, cancel: () => clearTimeout(timer) });
}

export function initializeViewPort(dotnetReference) {
    dotnetReference.invokeMethodAsync('InitializeView', window.innerWidth, window.innerHeight);
}

// The oldest listener goes first: a carousel that replaces another can register before the old
// one is disposed.
export function removeResizeEventListner() {
    const listener = listeners.shift();
    if (listener) {
        window.removeEventListener('resize', listener.onResize);
        listener.cancel();
    }
}
