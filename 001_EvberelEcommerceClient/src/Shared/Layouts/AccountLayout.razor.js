// AccountLayout's module: moves the mobile account navs (".nav-container") sideways. Each nav's
// arrow buttons show only while there is more of its list on their side and scroll the list by
// half its width, and the active tab is brought into view.
const updates = new WeakMap();

export function attachMovement() {
    attachAll();
    // On a location change this runs before the layout renders the new page (which can add or drop
    // the child nav and move the active tab), so it runs again once that render is done.
    setTimeout(attachAll);
}

function attachAll() {
    for (const container of document.querySelectorAll('.nav-container')) {
        const list = container.querySelector('ul');
        const left = container.querySelector('.nav-arrow[left]');
        const right = container.querySelector('.nav-arrow[right]');
        if (!list || !left || !right) {
            continue;
        }
        let update = updates.get(container);
        if (!update) {
            update = attach(list, left, right);
            updates.set(container, update);
        }
        showActive(list);
        update();
    }
}

function attach(list, left, right) {
    // The arrows can only move the list if it scrolls rather than spilling out of the nav.
    if (getComputedStyle(list).overflowX === 'visible') {
        list.style.overflowX = 'auto';
    }
    const update = () => {
        const rest = list.scrollWidth - list.clientWidth - list.scrollLeft;
        left.style.visibility = list.scrollLeft > 1 ? 'visible' : 'hidden';
        right.style.visibility = rest > 1 ? 'visible' : 'hidden';
    };
    left.addEventListener('click', () => list.scrollBy({ left: -list.clientWidth / 2, behavior: 'smooth' }));
    right.addEventListener('click', () => list.scrollBy({ left: list.clientWidth / 2, behavior: 'smooth' }));
    list.addEventListener('scroll', update, { passive: true });
    new ResizeObserver(update).observe(list);
    return update;
}

// Centres the active tab in its list by scrolling the list only, never the page.
function showActive(list) {
    const active = list.querySelector('.active');
    if (!active) {
        return;
    }
    const listBounds = list.getBoundingClientRect();
    const bounds = active.getBoundingClientRect();
    list.scrollLeft += (bounds.left - listBounds.left) - (listBounds.width - bounds.width) / 2;
}
