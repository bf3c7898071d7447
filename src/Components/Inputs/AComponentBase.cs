/*
 * Gives input components a shared base: CSS and placeholder settings, a read-only flag, and a
 * Value paired with ValueChanged for two-way binding. Derived inputs bind to BoundValue, whose
 * reads return the parameter and whose writes only raise ValueChanged, so the shown value changes
 * once the parent passes the new value back. Nothing in this class calls the change or input
 * hooks; they are declared for derived inputs to invoke.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Inputs;

/// <summary>
/// Represents base Blazor input components.
/// </summary>
/// <typeparam name="T">Type of the input.</typeparam>
public abstract class AComponentBase<T> : ComponentBase
{
    /// <summary>
    /// Gets or sets the class for the component.
    /// </summary>
    [Parameter]
    public string Class { get; set; }
    
    /// <summary>
    /// Gets or sets the style for the component.
    /// </summary>
    [Parameter]
    public string Style { get; set; }

    /// <summary>
    /// Gets or sets the value of the input. This should be used with two-way binding.
    /// </summary>
    [Parameter]
    public T Value { get; set; }
    
    /// <summary>
    /// Gets or sets the bound value of the input.
    /// </summary>
    public T BoundValue
    {
        get => Value;
        // Value is left untouched here; with no parent bound to ValueChanged the call completes
        // with no effect, and the next read still returns the old value.
        set => ValueChanged.InvokeAsync(value);
    }
    
    /// <summary>
    /// Gets or sets the callback that should be called when the input value changes.
    /// </summary>
    [Parameter]
    public EventCallback<T> ValueChanged { get; set; }

    /// <summary>
    /// Gets or sets the placeholder of the input.
    /// </summary>
    [Parameter]
    public string Placeholder { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the input is read-only.
    /// </summary>
    [Parameter]
    public bool ReadOnly { get; set; }

    /// <summary>
    /// Gets or sets the method that should be called when the <see cref="Value"/> parameter is changed.
    /// </summary>
    [Parameter]
    public OnChangeMethod OnChange { get; set; }
    
    /// <summary>
    /// Gets or sets the method that should be asynchronously called when the <see cref="Value"/> parameter is changed.
    /// </summary>
    [Parameter]
    public OnChangeMethodAsync OnChangeAsync { get; set; }
    
    /// <summary>
    /// Gets or sets the method that should be called when <see cref="Value"/> parameter is still being updated.
    /// </summary>
    [Parameter]
    public OnInputMethod OnInput { get; set; }
    
    /// <summary>
    /// Gets or sets the method that should be asynchronously called when <see cref="Value"/> parameter is still being updated.
    /// </summary>
    [Parameter]
    public OnInputMethodAsync OnInputAsync { get; set; }
    
    /// <summary>
    /// Method that should be called when the <see cref="Value"/> parameter is changed.
    /// </summary>
    public delegate void OnChangeMethod();
    
    /// <summary>
    /// Method that should be asynchronously called when the <see cref="Value"/> parameter is changed.
    /// </summary>
    public delegate Task OnChangeMethodAsync();
    
    /// <summary>
    /// Method that should be called when <see cref="Value"/> parameter is still being updated.
    /// </summary>
    public delegate void OnInputMethod();
    
    /// <summary>
    /// Method that should be asynchronously called when <see cref="Value"/> parameter is still being updated.
    /// </summary>
    public delegate Task OnInputMethodAsync();

    /// <summary>
    /// Gets the unique identifier of the input component.
    /// </summary>
    public string Id { get; } = Guid.NewGuid().ToString();

    /// <summary>
    /// Clears the content of the input.
    /// </summary>
    public async Task Clear()
    {
        // Value is set locally first, so the input renders empty even if no parent is bound,
        // default meaning null for reference types and zero for numbers; a parent that keeps
        // passing the old value restores it on its next render.
        Value = default;
        await ValueChanged.InvokeAsync(Value);
        StateHasChanged();
    }

    /// <summary>
    /// Updates the view of the input component (can be used when component's state is changed outside the component).
    /// </summary>
    public async Task UpdateView()
    {
        // The repaint is requested before the brief delay, so a caller awaiting this method
        // resumes only after control has been given back once.
        StateHasChanged();
        await Task.Delay(1); // This is necessary to update the input's text after clearing the value
    }
}
