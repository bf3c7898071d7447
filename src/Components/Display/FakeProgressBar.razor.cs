/*
 * Shows a ProgressBar whose width is animated by CSS rather than driven by real progress. Start
 * sets the value to 99, so the inner bar glides toward 99% over FakeDuration seconds; Finished
 * jumps to 100 and Reset snaps back to 0, each forcing a re-render. The default Text of a single
 * space is not empty, so the bar shows that space instead of a percentage.
 */
using com.evrivo.lib.BlazorComponents.Helpers;
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Components.Display;

/// <summary>
/// Simple progress bar with fake duration.
/// </summary>
public partial class FakeProgressBar : ComponentBase
{
    /// <summary>
    /// Custom class for the component.
    /// </summary>
    [Parameter]
    public string Class { get; set; }
        
    /// <summary>
    /// Custom style for the component.
    /// </summary>
    [Parameter]
    public string Style { get; set; }
        
    /// <summary>
    /// Custom class for the bar element.
    /// </summary>
    [Parameter]
    public string InnerClass { get; set; }
        
    /// <summary>
    /// Custom style for the bar element.
    /// </summary>
    [Parameter]
    public string InnerStyle { get; set; }
        
    private string GetClass() => new CssBuilder(Class).Build();

    private string GetStyle() => new StyleBuilder(Style).Build();
        
    private string GetInnerClass() => new CssBuilder(InnerClass).Build();

    /// <summary>
    /// Traced with FakeDuration 25: at 99 only "transition-duration: 25s" is added; at 100 nothing
    /// is added here and ProgressBar supplies its own 100ms; at 0 both the 25s and 0s durations are
    /// added together with width 0.
    /// </summary>
    private string GetInnerStyle() => new StyleBuilder(InnerStyle)
        .AddStyle("transition-duration", $"{FakeDuration}s", Progress < 100)
        .AddStyle("transition-duration", "0s", Progress == 0)
        .AddStyle("width", "0", Progress == 0)
        .Build();
        
    private int Progress { get; set; }
        
    /// <summary>
    /// Determines duration of the fake progress.
    /// </summary>
    [Parameter]
    public int FakeDuration { get; set; } = 25;
        
    /// <summary>
    /// Determines the text.
    /// </summary>
    [Parameter]
    public string Text { get; set; } = " ";
        
    /// <summary>
    /// Begins the fake progress.
    /// </summary>
    public void Start()
    {
        Progress = 99;
        StateHasChanged();
    }
        
    /// <summary>
    /// Finishes the fake progress.
    /// </summary>
    public void Finished()
    {
        Progress = 100;
        StateHasChanged();
    }
        
    /// <summary>
    /// Sets the progress back to zero.
    /// </summary>
    public void Reset()
    {
        Progress = 0;
        StateHasChanged();
    }
}
