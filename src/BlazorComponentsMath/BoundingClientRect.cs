namespace BlazorComponentsMath;

/// <summary>
/// An element's box as the browser's DOMRect gives it.
/// </summary>
public class BoundingClientRect
{
    public double X { get; set; }

    public double Y { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }

    /// <summary>
    /// Whether the point lies inside the box, edges included.
    /// </summary>
    public bool Intersect(Pos pos)
    {
        return pos.X >= X && pos.X <= X + Width && pos.Y >= Y && pos.Y <= Y + Height;
    }
}
