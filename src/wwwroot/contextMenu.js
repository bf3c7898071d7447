// Measures for the context menus: an element's box and the window's size.
export function getBoundingClientRect(id) {
    return document.getElementById(id).getBoundingClientRect();
}

export function getDimensions() {
    return { width: window.innerWidth, height: window.innerHeight };
}
