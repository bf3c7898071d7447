namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop;

/// <summary>
/// A zone whose data can be dragged.
/// </summary>
public interface IDragZone<T> : IBaseZone
{
    T? Data { get; }

    bool Enabled { get; }
}
