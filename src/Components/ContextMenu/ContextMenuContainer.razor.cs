/*
 * Hosts every open context menu in one place: a background div followed by one fixed-position
 * wrapper div per registered menu. On initialisation it registers itself as the service's
 * Container, so other components reach it through the service and call AddMenu or RemoveMenu, each
 * of which re-renders. After the first render it imports a JS module that reports mouse moves over
 * the background, throttled at 500 ms, back to OnMouseMove through a .NET object reference.
 * Clicks, right-clicks, wheel events and throttled moves on the background are passed to every
 * menu, last added first. DisposeAsync releases the listener, the module and the reference.
 */
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;
using com.evrivo.lib.BlazorComponents.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public class ContextMenuContainer: ComponentBase, IAsyncDisposable
{
    private const string JavascriptFile = "./_content/com.evrivo.lib.BlazorComponents/Components/ContextMenu/ContextMenuContainer.razor.js";
    private IJSObjectReference Module {get; set;} = default!;
    private ElementReference _backgound = default!;
    [Inject] private IJSRuntime JsRuntime {get; set;} = default!;
    [Inject] private IContextMenuService ContextMenuService {get; set;} = default!;
    public int ContextBackgroundZIndex = 10000;
    private List<ContextMenu> ContextMenus {get;set;} = new();
    private DotNetObjectReference<ContextMenuContainer> selfReference = default!;
    private IJSObjectReference? mouseMoveListener;

    protected override void OnInitialized()
    {
        ContextMenuService.Container = this;
        base.OnInitialized();
    }
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // This runs only on the first render because _backgound is filled by the element
            // reference capture during rendering, so it holds the real element only after a
            // render.
            Module ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import", JavascriptFile);
            selfReference = DotNetObjectReference.Create(this);
            const int throttleAtMs = 500;
            mouseMoveListener = await Module.InvokeAsync<IJSObjectReference>("onThrottledMouseMove", _backgound, selfReference, throttleAtMs);
        }
        await base.OnAfterRenderAsync(firstRender);
    }
    /// <summary>
    /// Matches on ContextId rather than on the instance, so a different ContextMenu object that
    /// carries the same ContextId counts as already present.
    /// </summary>
    public bool Exists(ContextMenu contextMenu)
    {
        return ContextMenus.Exists(c => c.ContextId == contextMenu.ContextId);
    }
    public void AddMenu(ContextMenu contextMenu)
    {
        ContextMenus.Add(contextMenu);
        StateHasChanged();
    }
    public void RemoveMenu(ContextMenu contextMenu)
    {
        ContextMenus.Remove(contextMenu);
        StateHasChanged();
    }
    
    private async Task OnClickOutSide(MouseEventArgs args)
    {
        // Building a Stack from the list pops the last added menu first, so the topmost menu
        // handles the event before the ones beneath it. The snapshot also keeps the loop intact if
        // a handler removes its menu from ContextMenus.
        Stack<ContextMenu> contextMenus = new Stack<ContextMenu>(ContextMenus);
        while (contextMenus.Any())
        {
            await contextMenus.Pop().OnClickOut(args);
        }
    }
    /// <summary>
    /// Called from the JS module with pointer coordinates, at most once per throttle interval. Each
    /// menu is told about the background move before it gets the coordinates.
    /// </summary>
    [JSInvokable]
    public async Task OnMouseMove(double x, double y)
    {
        Stack<ContextMenu> contextMenus = new Stack<ContextMenu>(ContextMenus);

        while (contextMenus.Any())
        {
            ContextMenu contextMenu = contextMenus.Pop();
            await contextMenu.OnBackgroundMouseMove();
            await contextMenu.OnMouseMove(x, y);
        }
    }
    private async Task OnWheel(MouseEventArgs arg)
    {   
        Stack<ContextMenu> contextMenus = new Stack<ContextMenu>(ContextMenus);
        while (contextMenus.Any())
        {
            await contextMenus.Pop().OnWheel(arg);
        }
    }
    /// <summary>
    /// The z-index grows with the list position, so later menus stack above earlier ones. With the
    /// default 10000, the menu at index 2 gets 10002, above the background at 10000. The menu's own
    /// MenuStyle is added after position and z-index.
    /// </summary>
    private string GetMenuStyle(int i)
    {
        StyleBuilder builder = new();
        builder = builder.AddStyle("position", "fixed");
        builder = builder.AddStyle("z-index", (ContextBackgroundZIndex+i).ToString());
        builder = builder.AddStyle(ContextMenus[i].MenuStyle);
        return  builder.Build();
    }
    private string GetBackGroundStyle()
    {
        // The background is shown only while some menu closes on a ClientInItem or ClientOutItem
        // trigger. Otherwise it stays hidden and does not catch clicks meant for the page.
        bool visible = ContextMenus.Any(c => c.CloseTrigger.Any(t => t == ECloseTrigger.ClientInItem || t == ECloseTrigger.ClientOutItem));
        StyleBuilder builder = new();
        builder = builder.AddStyle("visibility", visible ? "visible" : "hidden");
        builder = builder.AddStyle("z-index", ContextBackgroundZIndex.ToString());
        return builder.Build();
    }
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "background-menu");
        builder.AddAttribute(2, "style", GetBackGroundStyle());
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickOutSide));
        builder.AddAttribute(4, "onwheel", EventCallback.Factory.Create<WheelEventArgs>(this, OnWheel));
        builder.AddAttribute(5, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickOutSide));
        // Suppresses the browser's own context menu when the background is right-clicked, so that
        // right-click only closes menus through OnClickOutSide.
        builder.AddEventPreventDefaultAttribute(6, "oncontextmenu", true);
        builder.AddAttribute(7, "b-vvtkiad4ss");
        builder.AddElementReferenceCapture(8, value => _backgound = value);
        builder.CloseElement();
        for (int i = 0; i < ContextMenus.Count; i++)
        {
            ContextMenu contextMenu = ContextMenus[i];
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "style", GetMenuStyle(i));
            builder.AddAttribute(11, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, contextMenu.OnMouseOut));
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, contextMenu.OnClickIn));
            builder.AddAttribute(13, "b-vvtkiad4ss");
            // Keying each wrapper by ContextId keeps it paired with the same menu when a menu is
            // removed from the middle of the list.
            builder.SetKey(contextMenu.ContextId);
            builder.AddContent(14, contextMenu.Menu);
            builder.CloseElement();
        }
    }
    public async ValueTask DisposeAsync()
    {
        // The JS listener is disposed on the JS side before its reference is released, so no
        // further OnMouseMove calls target this disposed component.
        if (mouseMoveListener is not null)
        {
            await mouseMoveListener.InvokeVoidAsync("dispose");
            await mouseMoveListener.DisposeAsync();
        }
        if (Module is not null)
        {
            await Module.DisposeAsync();
        }
        selfReference?.Dispose();
    }
}
