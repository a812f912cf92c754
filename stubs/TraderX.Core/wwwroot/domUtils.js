// Stand-in for the maker's framework (TraderX.Core): page scrolling for DOMUtils.
export function scrollToElement(element, offset) {
    if (!element) {
        return;
    }
    const top = element.getBoundingClientRect().top + window.scrollY + (offset || 0);
    window.scrollTo({ top: Math.max(top, 0), behavior: 'smooth' });
}
