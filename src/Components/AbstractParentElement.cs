/*
 * Serves as the base for components that hand their child content to a container received through
 * a cascading value. Blazor assigns both parameters through these setters, and each setter calls
 * SetLayoutElement only when the new value differs by reference. A derived class registers its
 * content with the container in that hook and removes itself again in Dispose.
 */
using System;
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Components;

/// <summary>
/// Represents base class for child elements with reference to container and
/// can be resided within layout or within other component.
/// </summary>
/// <typeparam name="T">"Container" component.</typeparam>
public abstract class AbstractParentElement<T> : ComponentBase, IDisposable
    where T : ComponentBase
{
    private T _layout;
    private RenderFragment _childContent;

    /// <summary>
    /// Represents the layout with which this component is associated.
    /// </summary>
    [CascadingParameter]
    public T Layout
    {
        get => _layout;
        set
        {
            // Whichever of Layout and ChildContent is assigned first, the hook runs while the
            // other may still be null, so implementations must allow that.
            if (_layout != value)
            {
                _layout = value;
                SetLayoutElement(ChildContent);
            }
        }
    }

    /// <summary>
    /// Gets or sets the child content to be rendering inside the container.
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent
    {
        get => _childContent;
        set
        {
            if (_childContent == value)
            {
                return;
            }

            _childContent = value;
            SetLayoutElement(_childContent);
        }
    }

    /// <summary>
    /// Sets element as layout's child element.
    /// </summary>
    /// <param name="childContent">Markup content.</param>
    protected abstract void SetLayoutElement(RenderFragment childContent);

    /// <summary>
    /// Implements dispose logic, has to make sure that element removes itself from the layout.
    /// </summary>
    public abstract void Dispose();
}
