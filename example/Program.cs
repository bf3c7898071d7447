/*
 * Boots the example WebAssembly app with App in #app and HeadOutlet after head, registers the
 * library's services and a scoped IDomHelper, then runs it.
 */
using com.evrivo.lib.BlazorComponents.Extensions;
using com.evrivo.lib.BlazorComponents.JsInterop;
using example;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");
builder.Services.RegisterBlazorComponentsService();
builder.Services.AddScoped<IDomHelper, DomHelper>();

await builder.Build().RunAsync();
