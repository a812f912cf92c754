// Closes an AdvancedDropdown when a click lands outside it: each dropdown registers its container,
// its id and a reference to the component, and is called back through Close(id).
const handlers = new Map();

export function AddDropdownClickHandler(element, id, dotNetRef) {
    RemoveDropdownClickHandler(id);
    const onClick = e => {
        // Only an open dropdown (its custom select carries the active class) needs closing.
        if (element && !element.contains(e.target)
            && element.querySelector(".advanced-dropdown__custom-select--active")) {
            dotNetRef.invokeMethodAsync("Close", id);
        }
    };
    document.addEventListener("click", onClick, true);
    handlers.set(id, onClick);
}

export function RemoveDropdownClickHandler(id) {
    const onClick = handlers.get(id);
    if (!onClick) return;
    document.removeEventListener("click", onClick, true);
    handlers.delete(id);
}
