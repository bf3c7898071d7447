/*
 * Renders a div that acts as an HTML drag-and-drop target for items of type T. Its enter, leave
 * and drop handlers, and whether a drop stops propagation, come from ZoneExtent for this zone. The
 * browser fires drop only when the default action of dragover is prevented, so dragover gets an
 * empty handler with preventDefault set.
 */
using System.Diagnostics.CodeAnalysis;
using com.evrivo.lib.BlazorComponents.Components.DragAndDrop.Dto;
using com.evrivo.lib.BlazorComponents.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop;

public class DropZone<T> : ComponentBase, IBaseZone, IDropZone<T> where T : class
{
    [Inject]
    public required DragAndDropService DragAndDropService { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public Action<DropDto<T>>? OnDrop { get; set; }

    [Parameter] public Action<DropDto<T>>? OnDragEnter { get; set; }

    [Parameter] public Action<DropDto<T>>? OnDragLeave { get; set; }
    /// <summary>
    /// Defaults to the name of T, so a DropZone&lt;Task&gt; gets "Task" unless the parent sets
    /// another value.
    /// </summary>
    [Parameter] public string ContextId { get; set; } = typeof(T).Name;
    [Parameter] public string Style { get; set; } = "";
    [Parameter] public string Class { get; set; } = "";

    private string GetStyle()
    {
        // Falls back to an empty string when the builder yields null, so the style attribute never
        // receives null.
        return new StyleBuilder(Style).Build() ?? "";
    }

    private string GetClass()
    {
        // Same null fallback as GetStyle, applied to the class attribute.
        return new CssBuilder(Class).Build() ?? "";
    }

    protected override void BuildRenderTree(
        RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", GetClass());
        __builder.AddAttribute(2, "style", GetStyle());
        __builder.AddAttribute(3, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, ZoneExtent.GetDragEnterEvent<T>(this)));
        __builder.AddAttribute(4, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, ZoneExtent.GetDragLeaveEvent<T>(this)));
        __builder.AddAttribute(5, "ondragover", EventCallback.Factory.Create<DragEventArgs>(this, EventCallback.Empty));
        __builder.AddEventPreventDefaultAttribute(6, "ondragover", true);
        __builder.AddAttribute(7, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, ZoneExtent.GetDropEvent<T>(this)));
        __builder.AddEventStopPropagationAttribute(8, "ondrop", ZoneExtent.ShouldStopPropagation<T>(this));
        __builder.AddContent(9, ChildContent);
        __builder.CloseElement();
    }
}
