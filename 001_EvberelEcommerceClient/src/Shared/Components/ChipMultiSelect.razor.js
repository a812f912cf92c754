// ChipMultiSelect's module: a click outside the open dropdown closes it (the component's Close).
const handlers = new Map();

export function AddDropdownClickHandler(dropdown, componentId, dotnetReference) {
    const onClick = (event) => {
        if (dropdown && !dropdown.contains(event.target)) {
            dotnetReference.invokeMethodAsync('Close');
        }
    };
    document.addEventListener('click', onClick);
    handlers.set(componentId, onClick);
}

export function RemoveDropdownClickHandler(componentId) {
    const onClick = handlers.get(componentId);
    if (onClick) {
        document.removeEventListener('click', onClick);
        handlers.delete(componentId);
    }
}
