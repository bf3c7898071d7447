/*
 * Checks whether the browser has a connection to the server at Url. A hidden, zero-size iframe
 * loads Url. Once it loads, the component sends a cross-origin request to the same Url with
 * browser credentials and reads the IsConnected flag from the JSON reply. The Loading, Connect or
 * Error fragment is shown to match the result. A failed check is retried up to MaxRetry more
 * times. After the last attempt the iframe is removed, whatever the outcome.
 */
using com.evrivo.lib.BlazorComponents.Components.Container;
using Hydra.Http;
using Hydra.Http.Extents;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.JSInterop;
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Container
{
    public partial class EnsureConnexion : ComponentBase
    {
        [Parameter]
        public string Url { get; set; }

        [Parameter]
        public RenderFragment Loading { get; set; }

        [Parameter]
        public RenderFragment Connect { get; set; }

        [Parameter]
        public RenderFragment Error { get; set; }

        [Parameter]
        public int MaxRetry { get; set; } = 1;

        [Parameter]
        public int OnLoadDelay { get; set; }

        private ElementReference iframe;

        private IJSObjectReference jsiframe;

        /// <summary>
        /// Stays null through the first render, so the iframe has no src at first. Any load event
        /// in that state is ignored by OnLoadIframe.
        /// </summary>
        private string _url;

        private bool _useIframe = true;

        private EEnsureConnexionEtat Etat { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            this.Etat = EEnsureConnexionEtat.Loading;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
            {
                // Setting the src only after the first render and then re-rendering is what makes
                // the iframe load Url.
                this._url = this.Url;
                this.StateHasChanged();
            }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            switch (this.Etat)
            {
                case EEnsureConnexionEtat.Loading:
                    __builder.AddContent(0, this.Loading);
                    break;
                case EEnsureConnexionEtat.Connect:
                    __builder.AddContent(1, this.Connect);
                    break;
                case EEnsureConnexionEtat.Error:
                    __builder.AddContent(2, this.Error);
                    break;
            }
            if (this._useIframe)
            {
                __builder.OpenElement(3, "iframe");
                __builder.AddAttribute(4, "src", this._url);
                __builder.AddAttribute(5, "style", "display:none;");
                __builder.AddAttribute(6, "height", "0");
                __builder.AddAttribute(7, "width", "0");
                // Each load event of the iframe starts a connection check with the retry count at
                // zero.
                __builder.AddAttribute(8, "onload", EventCallback.Factory.Create<ProgressEventArgs>(this, () => this.OnLoadIframe()));
                __builder.AddElementReferenceCapture(9, (ElementReference __value) => this.iframe = __value);
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// nbRetry counts the attempts already made. With MaxRetry 1, a failed first check (nbRetry
        /// 0) runs one more check (nbRetry 1). If that one fails too, the state stays Error.
        /// </summary>
        private async void OnLoadIframe(int nbRetry = 0)
        {
            if (this._url == null)
            {
                return;
            }
            // Waits OnLoadDelay milliseconds (0 by default) after the iframe loads before
            // checking.
            await Task.Delay(this.OnLoadDelay);
            // Starts with IsConnected false, so a non-success status or a network failure counts
            // as not connected.
            Connector Result = new Connector();
            using var httpClient = new HttpClient();
            using var msg = await RequestBuilder.Create()
                .SetUrl(this.Url)
                .Build();
            // The browser fetch runs in cors mode and includes credentials, so cookies for Url are
            // sent with the request.
            msg.SetBrowserRequestMode(BrowserRequestMode.Cors);
            msg.SetBrowserRequestCredentials(BrowserRequestCredentials.Include);
            try
            {
                using var resultRequest = await httpClient.SendAsync(msg);

                if (!resultRequest.IsSuccessStatusCode)
                {
                    // A non-success reply only writes its body to the console; the state then
                    // becomes Error.
                    Console.WriteLine(await resultRequest.ReadContentAsString());
                }
                else
                {
                    Result = await resultRequest.ReadJsonContent<Connector>();
                }
            }
            catch (HttpRequestException)
            {
                // The server is unreachable or the cross-origin request failed: not connected.
            }

            // A null result, such as a JSON null body, is treated as not connected.
            if (Result?.IsConnected ?? false)
            {
                this.Etat = EEnsureConnexionEtat.Connect;
            }
            else
            {
                this.Etat = EEnsureConnexionEtat.Error;
                if (nbRetry < this.MaxRetry)
                {
                    // The retry starts a new check without the iframe loading again. Returning
                    // here leaves the re-render and the iframe removal to the last attempt.
                    OnLoadIframe(nbRetry + 1);
                    return;
                }
            }

            // With the iframe gone from the render tree, no further load event can start another
            // check.
            this._useIframe = false;

            this.StateHasChanged();
        }

        public enum EEnsureConnexionEtat
        {
            Default,
            Loading,
            Connect,
            Error
        }

        public class Connector
        {
            public bool IsConnected { get; set; }
        }
    }
}
