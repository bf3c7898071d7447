using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace com.evrivo.lib.BlazorComponents.JsInterop;

/// <summary>
/// Reads and writes the content of page elements through script references.
/// </summary>
public interface IDomHelper
{
    ValueTask<IJSObjectReference> GetIJSObjectReference(ElementReference target);

    ValueTask<string> GetContentElementReference(IJSObjectReference target);

    ValueTask SetContentElementReference(IJSObjectReference target, string content);
}
