/*
 * Provides Blazor components that render a div wired to HTML5 drag events: DragZone only starts
 * drags, while DragAndDropZone both starts drags and accepts drops. Starting a drag stores the
 * zone's Data and ContextId in the injected DragAndDropService, which all zones sharing that
 * instance read. A drop-side event fires its callback only when the service's context equals the
 * zone's ContextId and the stored payload is a T. The static ZoneExtent helpers hold these checks,
 * and the components take their event handlers from ZoneExtent while building the render tree.
 */
using System;
using com.evrivo.lib.BlazorComponents.Components.DragAndDrop.Dto;
using com.evrivo.lib.BlazorComponents.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop;

internal static partial class ZoneExtent
{
    #region Custom EventGenerator
    private static readonly Action<DragEventArgs> EmptyAction = _ => { };

    /// <summary>
    /// Records this zone's Data and ContextId in the shared service so later drop checks compare
    /// against them. A disabled zone returns early and leaves the previous payload in place. A zone
    /// with no Data stores null, which every drop check then rejects.
    /// </summary>
    private static void OnDragStart<T>(this IDragZone<T> dragZone,
        DragEventArgs eventArgs)
    {
        if (!dragZone.Enabled)
        {
            return;
        }

        dragZone.DragAndDropService.StartDrag(dragZone.Data!,
            dragZone.ContextId);
    }
    #endregion

    #region DropZone
    /// <summary>
    /// True when the drag began in a zone with the same ContextId. For example, a
    /// DragZone&lt;Card&gt; and a DragAndDropZone&lt;Card&gt; both default to "Card" and match
    /// unless one of them sets ContextId.
    /// </summary>
    private static bool RightContext<T>(this IDropZone<T> dropZone)
        where T : class
    {
        return dropZone.DragAndDropService.Accepts(dropZone.ContextId);
    }

    /// <summary>
    /// Type test on the stored payload; a null payload is never "is T", so this is false after
    /// ClearData or when a drag started with no Data.
    /// </summary>
    private static bool CanCast<T>(this IDropZone<T> dropZone)
        where T : class
    {
        return dropZone.DragAndDropService.Data is T;
    }

    /// <summary>
    /// Both conditions must hold, so a payload of the right type from another context is rejected,
    /// and so is a matching context with a payload of another type.
    /// </summary>
    private static bool CanDrop<T>(this IDropZone<T> dropZone)
        where T : class
    {
        return RightContext(dropZone) && CanCast(dropZone);
    }

    /// <summary>
    /// This is evaluated in BuildRenderTree, so the stopPropagation flag reflects the service state
    /// at the last render, not at the moment of the drop.
    /// </summary>
    internal static bool ShouldStopPropagation<T>(this IDropZone<T> dropZone)
        where T : class
    {
        return CanDrop(dropZone);
    }

    /// <summary>
    /// Passes OnDrop a DropDto holding the stored payload cast to T and a Pos built from the event.
    /// Nothing happens if CanDrop fails or no callback is set.
    /// </summary>
    private static void Drop<T>(this IDropZone<T> dropZone, DragEventArgs eventArgs)
        where T : class
    {
        if (!CanDrop(dropZone))
        {
            return;
        }

        BlazorComponentsMath.Pos cursorDropPos = new(eventArgs);

        dropZone.OnDrop?.Invoke(new DropDto<T>
        {
            Data = dropZone.DragAndDropService.Data as T,
            CursorDropPos = cursorDropPos
        });
    }

    /// <summary>
    /// Follows the same gate and payload as Drop, but reports to OnDragLeave.
    /// </summary>
    private static void DragLeave<T>(this IDropZone<T> dropZone, DragEventArgs eventArgs)
        where T : class
    {
        if (!CanDrop(dropZone))
        {
            return;
        }

        BlazorComponentsMath.Pos cursorDropPos = new(eventArgs);

        dropZone.OnDragLeave?.Invoke(new DropDto<T>
        {
            Data = dropZone.DragAndDropService.Data as T,
            CursorDropPos = cursorDropPos
        });
    }

    /// <summary>
    /// Follows the same gate and payload as Drop, but reports to OnDragEnter.
    /// </summary>
    private static void DragEnter<T>(this IDropZone<T> dropZone, DragEventArgs eventArgs)
        where T : class
    {
        if (!CanDrop(dropZone))
        {
            return;
        }

        BlazorComponentsMath.Pos cursorDropPos = new(eventArgs);

        dropZone.OnDragEnter?.Invoke(new DropDto<T>
        {
            Data = dropZone.DragAndDropService.Data as T,
            CursorDropPos = cursorDropPos
        });
    }
    #endregion
}

/// <summary>
/// Serves as both a drag source and a drop target, rendering one div that carries the drag-start,
/// enter, leave, over and drop handlers.
/// </summary>
public class DragAndDropZone<T> : ComponentBase, IDropZone<T>, IBaseZone, IDragZone<T>
    where T : class
{
    #region Parameters
    [Inject]
    public required DragAndDropService DragAndDropService { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    /// <summary>
    /// Defaults to the simple type name, so zones with the same T share a context unless a caller
    /// sets another id.
    /// </summary>
    [Parameter]
    public string ContextId { get; set; } = typeof(T).Name;

    [Parameter]
    public T? Data { get; set; } = null;

    [Parameter]
    public string Style { get; set; } = "";

    [Parameter]
    public string Class { get; set; } = "";

    [Parameter]
    public bool Enabled { get; set; } = true;

    [Parameter]
    public Action<DropDto<T>>? OnDrop { get; set; } = null;

    [Parameter]
    public Action<DropDto<T>>? OnDragEnter { get; set; } = null;

    [Parameter]
    public Action<DropDto<T>>? OnDragLeave { get; set; } = null;
    #endregion

    #region Component code
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", GetClass());
        __builder.AddAttribute(2, "style", GetStyle());
        __builder.AddAttribute(3, "ondragenter", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ZoneExtent.GetDragEnterEvent<T>(this)));
        __builder.AddAttribute(4, "ondragleave", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ZoneExtent.GetDragLeaveEvent<T>(this)));
        __builder.AddAttribute(5, "ondragover", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.EventCallback.Empty));
        // The empty dragover handler with preventDefault makes the browser treat this div as a
        // valid drop target; without it the drop event would not fire.
        __builder.AddEventPreventDefaultAttribute(6, "ondragover", true);
        __builder.AddAttribute(7, "ondrop", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ZoneExtent.GetDropEvent<T>(this)));
        // When the zone accepted the drag at render time, the drop does not bubble, so an
        // enclosing zone does not receive the same drop.
        __builder.AddEventStopPropagationAttribute(8, "ondrop", ZoneExtent.ShouldStopPropagation<T>(this));
        __builder.AddAttribute(9, "draggable", IsDragEnabled());
        __builder.AddAttribute(10, "ondragstart", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ZoneExtent.GetDragStartEvent<T>(this)));
        __builder.AddContent(11, ChildContent);
        __builder.CloseElement();
    }


    /// <summary>
    /// draggable is an enumerated HTML attribute, so the literal text "true" or "false" is rendered
    /// rather than a boolean.
    /// </summary>
    private string IsDragEnabled()
    {
        return Enabled
            ? "true"
            : "false";
    }

    /// <summary>
    /// Starts from the caller's Style and appends "cursor: grab" only when Enabled. A null result
    /// from the builder becomes an empty string.
    /// </summary>
    private string GetStyle()
    {
        StyleBuilder styleBuilder = new(Style);

        styleBuilder.AddStyle("cursor", "grab", Enabled);

        return styleBuilder.Build() ?? "";
    }

    /// <summary>
    /// Passes the caller's Class through the builder and turns a null result into an empty string.
    /// </summary>
    private string GetClass()
    {
        CssBuilder cssBuilder = new(Class);

        return cssBuilder.Build() ?? "";
    }
    #endregion
}

/// <summary>
/// Acts as a drag source only. It renders no drop or dragover handlers, so dropping onto it raises
/// nothing from this component.
/// </summary>
public class DragZone<T> : ComponentBase, IDragZone<T>, IBaseZone
    where T : class
{
    #region Parameters
    [Inject]
    public required DragAndDropService DragAndDropService { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    [Parameter]
    public string ContextId { get; set; } = typeof(T).Name;

    [Parameter]
    public T? Data { get; set; } = null;

    [Parameter]
    public string Style { get; set; } = "";

    [Parameter]
    public string Class { get; set; } = "";

    [Parameter]
    public bool Enabled { get; set; } = true;
    #endregion

    #region Component code
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "draggable", IsDragEnabled());
        __builder.AddAttribute(2, "ondragstart", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DragEventArgs>(this, ZoneExtent.GetDragStartEvent<T>(this)));
        __builder.AddAttribute(3, "style", GetStyle());
        __builder.AddAttribute(4, "class", GetClass());
        __builder.AddContent(5, ChildContent);
        __builder.CloseElement();
    }

    private string IsDragEnabled()
    {
        return Enabled
            ? "true"
            : "false";
    }

    private string GetStyle()
    {
        StyleBuilder styleBuilder = new(Style);

        styleBuilder.AddStyle("cursor", "grab", Enabled);

        return styleBuilder.Build() ?? "";
    }

    private string GetClass()
    {
        CssBuilder cssBuilder = new(Class);

        return cssBuilder.Build() ?? "";
    }
    #endregion
}
