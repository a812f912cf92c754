// True when the trailing content under any day card (rendered after the card's button) reaches
// outside the day's container, so the week row has to make room for it.
export function trailingContentExtendsParentBounds(weekCards) {
    if (!weekCards) {
        return false;
    }

    for (const container of weekCards.querySelectorAll(".day-selector-item-container")) {
        const bounds = container.getBoundingClientRect();
        for (const child of container.children) {
            if (child.tagName === "BUTTON") {
                continue;
            }
            const rect = child.getBoundingClientRect();
            if (rect.left < bounds.left || rect.right > bounds.right || rect.bottom > bounds.bottom
                || child.scrollWidth > child.clientWidth) {
                return true;
            }
        }
    }
    return false;
}

// Opens the browser's own picker of the date input.
export function openDatePicker(input) {
    if (!input) {
        return;
    }
    if (typeof input.showPicker === "function") {
        try {
            input.showPicker();
            return;
        } catch {
            // showPicker needs a user gesture in some browsers; focusing is the fallback.
        }
    }
    input.focus();
}

export function closeDatePicker(input) {
    if (input) {
        input.blur();
    }
}
