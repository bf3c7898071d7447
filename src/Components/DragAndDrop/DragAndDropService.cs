/*
 * Holds the payload and context id of the drag in progress, so drop zones can check whether a
 * dragged item is meant for them.
 */
namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop;

public class DragAndDropService
{
    public object? Data { get; private set; } = null;
    private string ContextId { get; set; } = "default";

    public void StartDrag(object data, string zone)
    {
        Data = data;
        ContextId = zone;
    }

    public bool Accepts(string contextId)
    {
        return ContextId == contextId;
    }

    public void ClearData()
    {
        Data = null;
    }
}
