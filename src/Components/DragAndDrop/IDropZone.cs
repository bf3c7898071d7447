using com.evrivo.lib.BlazorComponents.Components.DragAndDrop.Dto;

namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop;

/// <summary>
/// A zone that data of its context can be dropped on.
/// </summary>
public interface IDropZone<T> : IBaseZone where T : class
{
    Action<DropDto<T>>? OnDrop { get; }

    Action<DropDto<T>>? OnDragEnter { get; }

    Action<DropDto<T>>? OnDragLeave { get; }
}
