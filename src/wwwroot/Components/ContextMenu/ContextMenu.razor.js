// Hands the element's mouse moves to .NET's OnMouseMove(clientX, clientY), at most once per ms;
// returns an object whose dispose() removes the listener.
export function onThrottledMouseMove(element, dotNetRef, ms) {
    let last = 0;
    const onMouseMove = e => {
        const now = Date.now();
        if (now - last < ms) {
            return;
        }
        last = now;
        dotNetRef.invokeMethodAsync("OnMouseMove", e.clientX, e.clientY);
    };
    element.addEventListener("mousemove", onMouseMove);
    return {
        dispose() {
            element.removeEventListener("mousemove", onMouseMove);
        }
    };
}
