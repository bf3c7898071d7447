/*
 * Wraps ContextMenu so that a font icon acts as the trigger and ChildContent becomes the menu
 * body. The positioning, trigger, delay and callback parameters inherited from AContextMenu are
 * forwarded unchanged. The caller's Style and Class are combined with fixed layout rules before
 * they are passed on.
 */
using com.evrivo.lib.BlazorComponents.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;
public class IconMenu : AContextMenu
{
    /// <summary>
    /// Rebuilt on every read from the caller's Style plus a full-height, vertically centred,
    /// relatively positioned flex layout.
    /// </summary>
    private string _style {
        get{
            StyleBuilder builder = new(Style);
            builder = builder.AddStyle("height", "100%");
            builder = builder.AddStyle("display", "flex");
            builder = builder.AddStyle("align-items", "center");
            builder = builder.AddStyle("position", "relative");
            return builder.Build();
        }
    }
    private string _class {
        get{
            CssBuilder builder = new(Class);
            builder = builder.AddClass("icon-menu-icon-container");
            return builder.Build();
        }
    }
    [Parameter] public string? IconStyle {get; set;}
    [Parameter] public string? IconClass {get; set;}
    [Parameter] public RenderFragment? ChildContent {get; set;}
    [Parameter] public required string FaIcon {get; set;}
    [Parameter] public string Style {get;set;} = "";
    [Parameter] public string Class {get; set;} = "";
    /// <summary>
    /// Combines the fixed base classes, then FaIcon, then IconClass, in that order.
    /// </summary>
    private string GetIconClass()
    {
        CssBuilder builder = new("fa navbar-icon");
        builder = builder.AddClass(FaIcon);
        builder = builder.AddClass(IconClass);
        return builder.Build();
    }
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ContextMenu>(0);
        builder.AddComponentParameter(1, "Class", _class);
        builder.AddComponentParameter(2, "Style", _style);
        builder.AddComponentParameter(3, "Trigger", Trigger);
        builder.AddComponentParameter(4, "CloseTrigger", CloseTrigger);
        builder.AddComponentParameter(5, "HorizontalReferentiel", HorizontalReferentiel);
        builder.AddComponentParameter(6, "VerticalReferentiel", VerticalReferentiel);
        builder.AddComponentParameter(7, "VertialOrientation", VertialOrientation);
        builder.AddComponentParameter(8, "HorizontalOrientation", HorizontalOrientation);
        // Wrapping OnShow and OnHide with this component as receiver means that this component
        // re-renders after the inner menu invokes them.
        builder.AddComponentParameter(9, "OnShow", EventCallback.Factory.Create(this, OnShow));
        builder.AddComponentParameter(10, "OnHide", EventCallback.Factory.Create(this, OnHide));
        builder.AddComponentParameter(11, "TriggerDelay", TriggerDelay);
        builder.AddComponentParameter(12, "PositionMenuAuto", PositionMenuAuto);
        // The icon element is the part the user interacts with to open the menu.
        builder.AddAttribute(13, "Context", (RenderFragment)(contextBuilder =>
        {
            contextBuilder.OpenElement(14, "i");
            contextBuilder.AddAttribute(15, "class", GetIconClass());
            contextBuilder.AddAttribute(16, "style", IconStyle);
            contextBuilder.AddAttribute(17, "b-kov1zgbj36");
            contextBuilder.CloseElement();
        }));
        builder.AddAttribute(18, "Menu", (RenderFragment)(menuBuilder =>
        {
            menuBuilder.AddContent(19, ChildContent);
        }));
        // Keeps the rendered ContextMenu instance in the inherited ContextMenu member.
        builder.AddComponentReferenceCapture(20, value => ContextMenu = (ContextMenu)value);
        builder.CloseComponent();
    }
}
