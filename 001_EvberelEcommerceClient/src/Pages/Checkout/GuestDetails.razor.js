// GuestDetails' module: brings a guest's card (selector "#g<guest reference>") into view once its
// answers are saved.
export function scrollIntoView(selector) {
    // The card collapses in the render that follows the save, so it is scrolled to once that
    // render is done.
    setTimeout(() => {
        const element = document.querySelector(selector);
        if (element) {
            element.scrollIntoView({ behavior: 'smooth', block: 'start' });
        }
    });
}
