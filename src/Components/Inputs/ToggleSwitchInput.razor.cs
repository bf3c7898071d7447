/*
 * Renders a clickable bool toggle switch, using the BoundValue, ReadOnly, Class and callback
 * members of its AComponentBase<bool> base.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
namespace com.evrivo.lib.BlazorComponents.Components.Inputs;

public class ToggleSwitchInput : AComponentBase<bool>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // Example: with BoundValue true, ReadOnly false and Class "x", the class is
        // "toggle-switch-container toggle-enabled x ", ending in a trailing space.
        __builder.AddAttribute(1, "class", "toggle-switch-container " + (BoundValue ? "toggle-enabled" : "toggle-disabled") + " " + Class + " " + (ReadOnly ? "toggle-switch-container-readonly" : ""));
        __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        __builder.AddAttribute(3, "b-xvzfvs4o4y");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "toggle-switch-baloon " + (BoundValue ? "baloonf" : "baloonb"));
        __builder.AddAttribute(6, "b-xvzfvs4o4y");
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\n    <div class=\"toggle-switch-btn\" b-xvzfvs4o4y></div>");
        __builder.CloseElement();
    }

    /// <summary>
    /// Ignores clicks when ReadOnly. Otherwise it flips BoundValue, then runs OnChange, awaits
    /// OnChangeAsync, runs OnInput and awaits OnInputAsync, in that order, so change handlers
    /// finish before input handlers start.
    /// </summary>
    private async Task OnClick()
    {
        if (ReadOnly)
        {
            return;
        }

        BoundValue = !BoundValue;
        OnChange?.Invoke();

        if (OnChangeAsync is not null)
        {
            await OnChangeAsync();
        }

        OnInput?.Invoke();

        if (OnInputAsync is not null)
        {
            await OnInputAsync();
        }
    }
}
