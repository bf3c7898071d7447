/*
 * Wraps its Context content in a div, opens a menu for it on the configured mouse trigger and
 * closes it on the configured close triggers. Showing and hiding go through the delayed paths of
 * the base class, which end in Show and Hide here; these add the menu to or remove it from the
 * container held by the injected service and raise OnShow or OnHide. Before a show with a cursor,
 * BuildStyle measures the div and turns the anchor and orientation settings into MenuStyle, a CSS
 * position string. After the first render a JavaScript module reports throttled mouse moves back
 * to OnMouseMove.
 */
using System.Diagnostics.CodeAnalysis;
using BlazorComponentsMath;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;
using com.evrivo.lib.BlazorComponents.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public class ContextMenu : AContextMenu, IAsyncDisposable
{
    [Parameter] public string Style { get; set; } = "";

    [Parameter] public string Class { get; set; } = "";


    private const string JavascriptFile = "./_content/com.evrivo.lib.BlazorComponents/Components/ContextMenu/ContextMenu.razor.js";
    /// <summary>
    /// True between Show and Hide; it raises the div into a positioned layer and decides between
    /// hide and show in Toggle and OnMouseMove.
    /// </summary>
    private bool _visible = false;

    [Parameter] public RenderFragment? Context { get; set; }

    [Parameter] public RenderFragment? Menu { get; set; }

    public string ContextId { get; private set; } = Guid.NewGuid().ToString();

    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    [Inject] private IContextMenuService ContextMenuService { get; set; } = null!;

    private IJSObjectReference? Module { get; set; }
    private DotNetObjectReference<ContextMenu>? _selfReference;
    private IJSObjectReference? _mouseMoveListener;
    private ElementReference _context;
    public string MenuStyle = "";
    /// <summary>
    /// Rect of the div as measured at the last BuildStyle; menu placement and the cursor-on-context
    /// tests both read it, so it can lag behind later layout changes.
    /// </summary>
    private BoundingClientRect _dimensions = new();

    private string GetStyle()
    {
        var styles = new StyleBuilder(Style)
            .AddStyle("z-index", ContextMenuContainer.ContextBackgroundZIndex.ToString(), _visible)
            .AddStyle("position", "relative", _visible)
            .AddStyle("height", "fit-content")
            .AddStyle("width", "fit-content");
        return styles.Build();
    }

    private string GetClass()
    {
        return new CssBuilder(Class).Build();
    }

    private ContextMenuContainer ContextMenuContainer => ContextMenuService.Container;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Points the base class at this instance; until this runs, the base Toggle and Hide
            // have no target.
            ContextMenu = this;

            Module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import", JavascriptFile);
            _selfReference = DotNetObjectReference.Create(this);
            const int throttle = 100;
            // The listener gets the div, a reference back to this component and a throttle of 100;
            // the JS side calls OnMouseMove through that reference.
            _mouseMoveListener = await Module.InvokeAsync<IJSObjectReference>("onThrottledMouseMove", _context, _selfReference, throttle);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public override async Task Toggle(MouseEventArgs? args = null)
    {
        // Placement is computed from the event cursor before the visibility check, so it is
        // refreshed even when the call ends up hiding.
        if (args != null) await BuildStyle(new Pos(args));

        if (_visible)
            await HideAndCancelDelay();
        else
            await ShowWithDelay(new Pos(args));
    }

    public override async Task Show(Pos? args)
    {
        // Already in the container: a repeated show, such as from continued hover, does nothing,
        // so OnShow fires once per opening.
        if (ContextMenuContainer.Exists(this))
            return;

        if (args.HasValue) await BuildStyle(args.Value);
        ContextMenuContainer.AddMenu(this);
        await OnShow.InvokeAsync();
        _visible = true;
    }

    public override async Task Hide()
    {
        // Not in the container: there is nothing to hide, so OnHide is not raised twice.
        if (!ContextMenuContainer.Exists(this))
            return;
        ContextMenuContainer.RemoveMenu(this);

        await OnHide.InvokeAsync();
        _visible = false;
    }
    
    
    private bool IsCursorOnContext(Pos cursor)
    {
        return _dimensions.Intersect(cursor);
    }

    private Task OnMouseTrigger(MouseEventArgs args)
    {
        return OnTrigger(new Pos(args));
    }

    private async Task OnTrigger(Pos cursor)
    {
        await ShowWithDelay(cursor);
    }

    public async Task OnClickIn(MouseEventArgs args)
    {
        if (!CloseTrigger.Contains(ECloseTrigger.ClickIn))
            return;

        await HideAndCancelDelay();
    }

    public async Task OnClickOut(MouseEventArgs args)
    {
        if (!CloseTrigger.Contains(ECloseTrigger.ClickOut))
            return;

        await HideAndCancelDelay();
    }

    /// <summary>
    /// Scrolling over the div hides the menu whatever CloseTrigger holds.
    /// </summary>
    public async Task OnWheel(MouseEventArgs arg)
    {
        await HideAndCancelDelay();
    }

    public async Task OnDrag(MouseEventArgs arg)
    {
        // Dragging is handled under the MouseMove close trigger.
        if (!CloseTrigger.Contains(ECloseTrigger.MouseMove))
            return;

        await HideAndCancelDelay();
    }

    private async Task OnContextMouseOut(Pos cursor)
    {
        // Runs the ordinary move logic first so MouseMove closing and Over triggering still apply
        // at the point of leaving.
        await OnMouseMove(cursor.X, cursor.Y);

        if (!CloseTrigger.Contains(ECloseTrigger.ContextMouseOut))
            return;
        // The leave can report a point that still lies inside the measured rect; the menu then
        // stays open.
        if (IsCursorOnContext(cursor))
            return;

        await HideAndCancelDelay();
    }

    [JSInvokable]
    public async Task OnMouseMove(double x, double y)
    {
        Pos cursor = new(x, y);

        if (_visible)
        {
            // When visible, a MouseMove close trigger hides first; then with Trigger Over and the
            // cursor inside the rect the delayed show starts again, so hovering the context
            // reopens the menu.
            if (CloseTrigger.Contains(ECloseTrigger.MouseMove)) await HideAndCancelDelay();

            if (IsCursorOnContext(cursor) && Trigger == ETrigger.Over)
                await OnTrigger(cursor);
        }
        else if (Trigger == ETrigger.Over)
        {
            // Hidden and Trigger Over: any reported move starts the delayed show.
            await OnTrigger(cursor);
        }
    }

    internal async Task OnBackgroundMouseMove()
    {
        // Called from outside this class for moves over the background; only the ContextMouseOut
        // setting makes it close the menu.
        if (!CloseTrigger.Contains(ECloseTrigger.ContextMouseOut))
            return;
        await HideAndCancelDelay();
    }

    public async Task OnMouseOut()
    {
        if (!CloseTrigger.Contains(ECloseTrigger.MouseOut))
            return;
        await HideAndCancelDelay();
    }

    private async Task BuildStyle(Pos cursor)
    {
        _dimensions = await ContextMenuService.GetBoundingClientRect(ContextId);

        // Auto placement opens toward the larger side of the window: with a window 1000 wide and
        // the div at X 700, 700 is past 500, so the menu anchors on the div's right edge and grows
        // west.
        if (PositionMenuAuto)
        {
            var browserDimension = await ContextMenuService.GetDimensions();
            var xMax = browserDimension.Width;
            var yMax = browserDimension.Height;

            // The parameters are saved and restored around UpdateMenuStyle so the auto choice
            // shapes only this one style and never overwrites what the parent passed.
            var hReferentielBack = HorizontalReferentiel;
            var vReferentielBack = VerticalReferentiel;
            var hOrientationBack = HorizontalOrientation;
            var vOrientationBack = VertialOrientation;

            //décaler le menu si il depace de l'écran
            if (_dimensions.X <= xMax / 2)
            {
                HorizontalReferentiel = HReferentiel.Left;
                HorizontalOrientation = HOrientation.East;
            }
            else
            {
                HorizontalReferentiel = HReferentiel.Right;
                HorizontalOrientation = HOrientation.West;
            }

            // ReSharper disable once MergeConditionalExpression
            if (_dimensions.Y <= yMax / 2)
            {
                VerticalReferentiel = VReferentiel.Bottom;
                VertialOrientation = VOrientation.South;
            }
            else
            {
                VerticalReferentiel = VReferentiel.Top;
                VertialOrientation = VOrientation.North;
            }

            await UpdateMenuStyle(cursor);

            HorizontalReferentiel = hReferentielBack;
            VerticalReferentiel = vReferentielBack;
            HorizontalOrientation = hOrientationBack;
            VertialOrientation = vOrientationBack;
        }
        else
        {
            await UpdateMenuStyle(cursor);
        }
    }

    private async Task UpdateMenuStyle(Pos cursor)
    {
        var context = new Pos(_dimensions.X, _dimensions.Y);
        var pos = await GetMenuPos(cursor, context);
        var styles = new StyleBuilder()
            .AddStyle(GetCssVertialOrientation(pos))
            .AddStyle(GetCssHorizontalOrientation(pos))
            .AddStyle("transform", "translateX(50%)",
                HorizontalOrientation == HOrientation.Center)
            .AddStyle("transform", "translateY(50%)",
                VertialOrientation == VOrientation.Center)
            .AddStyle("transform", "translate(50%, 50%)",
                VertialOrientation == VOrientation.Center &&
                HorizontalOrientation == HOrientation.Center);

        // MenuStyle is the only output of placement; an empty string is kept when the builder
        // returns null.
        MenuStyle = styles.Build() ?? "";
    }

    private async Task<Pos> GetMenuPos(Pos cursor, Pos context)
    {
        // Picks the x of the anchor point: for a div at X 100 with width 40, Left gives 100,
        // Center 120 and Right 140, while Cursor takes the cursor's x regardless of the div.
        var xOffset = HorizontalReferentiel switch
        {
            HReferentiel.Left => context.X + 0,
            HReferentiel.Center => context.X + _dimensions.Width / 2,
            HReferentiel.Right => context.X + _dimensions.Width,
            HReferentiel.Cursor => cursor.X + 0,
            _ => throw new ArgumentOutOfRangeException()
        };

        // Same choice on the y axis, using the div's top, middle or bottom, or the cursor's y.
        var yOffset = VerticalReferentiel switch
        {
            VReferentiel.Top => context.Y + 0,
            VReferentiel.Middle => context.Y + _dimensions.Height / 2,
            VReferentiel.Bottom => context.Y + _dimensions.Height,
            VReferentiel.Cursor => cursor.Y + 0,
            _ => throw new ArgumentOutOfRangeException()
        };

        return new Pos(xOffset, yOffset);
    }

    private string GetCssHorizontalOrientation(Pos menu)
    {
        // East puts the menu's left edge at the anchor, and West puts its right edge there by
        // measuring from the viewport's right side, so the menu extends leftward; HOffset is added
        // in both cases.
        return HorizontalOrientation switch
        {
            HOrientation.West => $"right: calc(100vw - {menu.X:.}px + {HOffset});",
            HOrientation.East => $"left: calc({menu.X:.}px + {HOffset});",
            HOrientation.Center => $"left: max(0,1fr); right: calc(100vw - {menu.X:.}px + {HOffset});",
            HOrientation.None => $"left: calc({menu.X:.}px + {HOffset});",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    private string GetCssVertialOrientation(Pos menu)
    {
        // South puts the menu's top at the anchor y, and North puts its bottom there, counted from
        // the viewport bottom; None leaves the vertical position unset.
        return VertialOrientation switch
        {
            VOrientation.North =>
                $" bottom: calc(100vh - {menu.Y:.}px + {VOffset});",
            VOrientation.South =>
                $"top: calc({menu.Y:.}px + {VOffset}); ",
            VOrientation.Center =>
                $" bottom: calc(100vh - {menu.Y:.}px + {VOffset});",
            VOrientation.None => "",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Chooses the single mouseleave handler from CloseTrigger: ContextMouseOut checks the cursor
    /// before hiding, MouseMove hides at once, and with neither the event gets no handler. With
    /// both in the set, whichever the HashSet enumerates first is used.
    /// </summary>
    private Func<MouseEventArgs, Task>? GetOnmouseleaveEvent()
    {
        foreach (var closeTrigger in CloseTrigger)
        {
            switch (closeTrigger)
            {
                case ECloseTrigger.ContextMouseOut:
                    return args => OnContextMouseOut(new Pos(args));
                case ECloseTrigger.MouseMove:
                    return args => HideAndCancelDelay();
            }
        }

        return null;
    }

    protected override void BuildRenderTree(
        RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "id", ContextId);
        // Each trigger event gets a handler only when Trigger names it; otherwise the callback is
        // built from null and does nothing.
        __builder.AddAttribute(2, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, Trigger == ETrigger.DbClick ? OnMouseTrigger : null));
        __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Trigger == ETrigger.Click ? OnMouseTrigger : null));
        __builder.AddAttribute(4, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, Trigger == ETrigger.RightClick ? OnMouseTrigger : null));
        // Suppresses the browser's own context menu only when right click is the trigger.
        __builder.AddEventPreventDefaultAttribute(5, "oncontextmenu", Trigger == ETrigger.RightClick);
        __builder.AddAttribute(6, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, GetOnmouseleaveEvent()));
        __builder.AddAttribute(7, "onwheel", EventCallback.Factory.Create<WheelEventArgs>(this, OnWheel));
        __builder.AddAttribute(8, "ondrag", EventCallback.Factory.Create<DragEventArgs>(this, OnDrag));
        __builder.AddAttribute(9, "class", GetClass());
        __builder.AddAttribute(10, "style", GetStyle());
        // Captures the div for the JS mouse listener registered after the first render.
        __builder.AddElementReferenceCapture(11, __value => _context = __value);
        __builder.AddContent(12, Context);
        __builder.CloseElement();
    }

    public async ValueTask DisposeAsync()
    {
        // Cancels any pending delayed show before the JS resources are released.
        Dispose();

        if (_mouseMoveListener is not null)
        {
            // The listener is told to detach on the JS side before its reference is released, and
            // the self reference goes last so JS no longer calls into it.
            await _mouseMoveListener.InvokeVoidAsync("dispose");
            await _mouseMoveListener.DisposeAsync();
        }

        if (Module is not null)
        {
            await Module.DisposeAsync();
        }

        _selfReference?.Dispose();
    }
}
