// Shows and closes the native <dialog> of Dialog.razor. Escape would close the dialog without the
// component knowing, so it is turned into a click on the dialog element, whose onclick handler
// asks the parent to close it (RequestDialogClose); the parent then passes IsOpen as false.
const cancelHandlers = new WeakMap();

export function showDialog(dialog) {
    if (!dialog) return;
    if (!cancelHandlers.has(dialog)) {
        const onCancel = e => {
            e.preventDefault();
            dialog.click();
        };
        dialog.addEventListener("cancel", onCancel);
        cancelHandlers.set(dialog, onCancel);
    }
    if (!dialog.open) dialog.showModal();
}

export function closeDialog(dialog) {
    if (!dialog) return;
    if (dialog.open) dialog.close();
}
