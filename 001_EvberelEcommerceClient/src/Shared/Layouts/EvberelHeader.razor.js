// EvberelHeader's module: marks the page once it has scrolled, so the header can show its compact
// look (the class "header--scrolled" on the body).
let attached = false;

export function attachHeader() {
    if (attached) {
        return;
    }
    attached = true;
    const update = () => document.body.classList.toggle('header--scrolled', window.scrollY > 0);
    window.addEventListener('scroll', update, { passive: true });
    update();
}
