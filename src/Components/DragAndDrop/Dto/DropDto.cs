using BlazorComponentsMath;

namespace com.evrivo.lib.BlazorComponents.Components.DragAndDrop.Dto;

/// <summary>
/// Represents an result of drop
/// </summary>
/// <remarks>Object in Drag and Drop flow</remarks>
public class DropDto<T> where T : class
{
    public required T Data { get; set; }

    public Pos CursorDropPos { get; set; }
}
