// Marks the header of a Dropcordion as having a selection, or clears that mark.
const selectedClass = "dropcordion--selected";

export function setSelected(element) {
    element?.classList.add(selectedClass);
}

export function setDeselected(element) {
    element?.classList.remove(selectedClass);
}
