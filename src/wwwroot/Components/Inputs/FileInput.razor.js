// A file dropped on the container goes to the file input, which then raises its change event.
export function initializeFileDropZone(container, input) {
    const onDragOver = e => e.preventDefault();
    const onDrop = e => {
        e.preventDefault();
        input.files = e.dataTransfer.files;
        input.dispatchEvent(new Event("change", { bubbles: true }));
    };
    container.addEventListener("dragover", onDragOver);
    container.addEventListener("drop", onDrop);
    return {
        dispose() {
            container.removeEventListener("dragover", onDragOver);
            container.removeEventListener("drop", onDrop);
        }
    };
}

export function attachClickHandler(buttonId, inputId) {
    document.getElementById(buttonId).addEventListener("click", () => showFilesDialog(inputId));
}

export function showFilesDialog(inputId) {
    document.getElementById(inputId).click();
}
