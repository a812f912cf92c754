// ProductOverview's module: tells the page whether the screen is desktop sized (Bootstrap's lg
// breakpoint and up), where the basket slide-out opens by itself.
export function isDesktop() {
    return window.matchMedia('(min-width: 992px)').matches;
}
