// Hands the element's mouse moves to .NET's OnMouseMove(clientX, clientY), at most once per ms.
export function onThrottledMouseMove(element, dotNetRef, ms) {
    let last = 0;
    element.addEventListener("mousemove", e => {
        const now = Date.now();
        if (now - last < ms) {
            return;
        }
        last = now;
        dotNetRef.invokeMethodAsync("OnMouseMove", e.clientX, e.clientY);
    });
}
