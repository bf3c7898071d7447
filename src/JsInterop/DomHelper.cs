/*
 * Loads a script module once and calls its functions to turn an element reference into a script
 * object and to read or write that object's content. Every method awaits the same cached import
 * task, so the first call of any kind starts the import and later calls reuse the module.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.JsInterop;

public class DomHelper : IDomHelper, IAsyncDisposable
{
    private readonly Lazy<Task<IJSObjectReference>> moduleTask;

    public DomHelper(IJSRuntime jsRuntime)
    {
        // The import runs only when Value is first read; if it fails, the faulted task stays
        // cached and every later call rethrows that same error.
        this.moduleTask = new Lazy<Task<IJSObjectReference>>(() => jsRuntime
            .InvokeAsync<IJSObjectReference>(
                "import", "./_content/com.evrivo.lib.BlazorComponents/js/domHelper.js"
            )
            .AsTask());
    }

    public async ValueTask<IJSObjectReference> GetIJSObjectReference(ElementReference target)
    {
        var module = await this.moduleTask.Value;
        return await module.InvokeAsync<IJSObjectReference>("getIJSObjectReference", target);
    }

    public async ValueTask<string> GetContentElementReference(IJSObjectReference target)
    {
        var module = await this.moduleTask.Value;
        return await module.InvokeAsync<string>("getContentElementReference", target);
    }

    public async ValueTask SetContentElementReference(IJSObjectReference target, string content)
    {
        var module = await this.moduleTask.Value;
        await module.InvokeAsync<string>("setContentElementReference", target, content);
    }

    public async ValueTask DisposeAsync()
    {
        // Checking IsValueCreated first keeps disposal from starting an import that no call ever
        // needed.
        if (this.moduleTask.IsValueCreated)
        {
            var module = await this.moduleTask.Value;
            await module.DisposeAsync();
        }
    }
}
