/*
 * Renders a bar whose inner width and label both come from one percentage derived from Progress
 * over Max. A caller's inner style string is placed after the computed width.
 */
using com.evrivo.lib.BlazorComponents.Helpers;
using System;
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Components.Display;

public partial class ProgressBar : ComponentBase
{
    /// <summary>
    /// Determines a progress value.
    /// </summary>
    [Parameter]
    public double Progress { get; set; }


    /// <summary>
    /// Determines a max value.
    /// </summary>
    [Parameter]
    public double Max { get; set; } = 100;

    /// <summary>
    /// Determines a text.
    /// </summary>
    [Parameter]
    public string Text { get; set; }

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

    private string GetClass() =>
        new CssBuilder("outer-bar")
            .AddClass(Class)
            .Build();

    private string GetStyle() => new StyleBuilder(Style).Build();

    private string GetInnerClass() =>
        new CssBuilder("inner-bar")
            .AddClass(InnerClass)
            .Build();

    /// <summary>
    /// The "%;" suffix is harmless because the builder strips trailing semicolons; once Progress
    /// reaches Max the transition is shortened to 100ms.
    /// </summary>
    private string GetInnerStyle() => new StyleBuilder(InnerStyle)
        .AddStyle("width", $"{Percent}%;")
        .AddStyle("transition-duration", "100ms", Progress >= Max).Build();

    private string _innerText => string.IsNullOrEmpty(Text) ? $"{Percent}%" : Text;

    /// <summary>
    /// Rounding toward zero keeps the bar from showing 100% early: Progress 2 of Max 3 gives 66.67
    /// and then 66. A Max of zero does not throw, since double division yields infinity, or NaN
    /// when Progress is also zero.
    /// </summary>
    private double Percent => Math.Round(Progress / Max * 100, MidpointRounding.ToZero);
}
