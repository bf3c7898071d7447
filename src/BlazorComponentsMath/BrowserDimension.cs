namespace BlazorComponentsMath;

/// <summary>
/// The size of the browser's window.
/// </summary>
public class BrowserDimension
{
    public double Width { get; set; }

    public double Height { get; set; }
}
