/*
 * Gives components browser measurements (the bounding rect of an element by id, and the browser
 * dimensions) through a JS module imported on first use. It also holds the ContextMenuContainer
 * that registers itself.
 */
using BlazorComponentsMath;
using Microsoft.JSInterop;
namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

public class ContextMenuService : IContextMenuService
{
	private readonly Lazy<Task<IJSObjectReference>> _moduleTask;
    public ContextMenuContainer? Container {get; set;}
	public ContextMenuService(IJSRuntime jsRuntime)
	{
		// Wrapping the import in Lazy<Task> starts it only once. Every later call awaits the same
		// task. The path is built from this assembly's name.
		_moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>(
			"import", "./_content/" + GetType().Assembly.GetName().Name + "/contextMenu.js").AsTask());
	}
    async Task<BoundingClientRect> IContextMenuService.GetBoundingClientRect(string elementId)
    {
        var module = await _moduleTask.Value;
		return await module.InvokeAsync<BoundingClientRect>("getBoundingClientRect", elementId);
    }
    async Task<BrowserDimension> IContextMenuService.GetDimensions()
    {
        var module = await _moduleTask.Value;
        return await module.InvokeAsync<BrowserDimension>("getDimensions");
    }
}
