namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop;

/// <summary>
/// A zone that takes part in a drag and drop within its context.
/// </summary>
public interface IBaseZone
{
    DragAndDropService DragAndDropService { get; }

    string ContextId { get; }
}
