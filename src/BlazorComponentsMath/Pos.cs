using Microsoft.AspNetCore.Components.Web;

namespace BlazorComponentsMath;

/// <summary>
/// A point in the browser's client coordinates.
/// </summary>
public struct Pos
{
    public double X { get; set; }

    public double Y { get; set; }

    public Pos(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// The cursor's client position, or 0,0 when there is no mouse event (as when called from code).
    /// </summary>
    public Pos(MouseEventArgs? args) : this(args?.ClientX ?? 0, args?.ClientY ?? 0)
    {
    }
}
