/*
 * Registers the drag-and-drop service under its own type and the context-menu service behind its
 * interface, each as a singleton so one instance is shared, and returns the collection for
 * chaining.
 */
using com.evrivo.lib.BlazorComponents.Components.ContextMenu;
using com.evrivo.lib.BlazorComponents.Components.DragAndDrop;
using Microsoft.Extensions.DependencyInjection;

namespace com.evrivo.lib.BlazorComponents.Extensions;

public static class ServiceCollectionExtension
{
    public static IServiceCollection RegisterBlazorComponentsService(this IServiceCollection services)
    {
        services.AddSingleton<DragAndDropService>();
        services.AddSingleton<IContextMenuService, ContextMenuService>();

        return services;
    }
}
