// Scrolls the accordion panel of a product (selector "#<accordion id>") into view once its events load.
export function scrollToContent(selector) {
    const element = document.querySelector(selector);
    if (element) {
        element.scrollIntoView({ behavior: "smooth", block: "start" });
    }
}
