export { onThrottledMouseMove } from "./ContextMenu.razor.js";
