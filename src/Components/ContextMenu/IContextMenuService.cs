using BlazorComponentsMath;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

/// <summary>
/// Holds the page's menu container and measures elements and the window for the menus.
/// </summary>
public interface IContextMenuService
{
    ContextMenuContainer? Container { get; set; }

    Task<BoundingClientRect> GetBoundingClientRect(string elementId);

    Task<BrowserDimension> GetDimensions();
}
