/*
 * Turns drag and drop zones into the handler delegates Blazor's drag events take: each method
 * returns a lambda that passes the event arguments to the zone's matching method.
 */
using Microsoft.AspNetCore.Components.Web;

namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop;

internal static partial class ZoneExtent
{
    internal static Action<DragEventArgs> GetDragStartEvent<T>(this IDragZone<T> dragZone)
        => eventArgs => dragZone.OnDragStart(eventArgs);

    /// <summary>
    /// The class constraint mirrors IDropZone's.
    /// </summary>
    internal static Action<DragEventArgs> GetDropEvent<T>(this IDropZone<T> dropZone) where T : class
        => eventArgs => dropZone.Drop(eventArgs);

    internal static Action<DragEventArgs> GetDragEnterEvent<T>(this IDropZone<T> dropZone) where T : class
        => eventArgs => dropZone.DragEnter(eventArgs);

    internal static Action<DragEventArgs> GetDragLeaveEvent<T>(this IDropZone<T> dropZone) where T : class
        => eventArgs => dropZone.DragLeave(eventArgs);
}
