/*
 * Shows a spinning icon until the Loader delegate returns data, then renders ChildContent with
 * that data. Loading starts after the first render rather than during initialization. ReloadData
 * goes back to the spinner before calling Loader again.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Container
{
    public partial class DataLoaderContainer<T> : ComponentBase
    {
        [Parameter]
        public string FaIcon { get; set; } = "fa-circle-o-notch ";

        [Parameter]
        public LoaderMethod Loader { get; set; }

        [Parameter]
        public string LoadingStyle { get; set; } = "min-height:3rem;background:white;";

        [Parameter]
        public string LoadingClass { get; set; } = "";

        private bool _isLoading { get; set; } = true;

        [Parameter]
        public RenderFragment<T> ChildContent { get; set; }

        /// <summary>
        /// Holds the last value Loader returned, and default(T) before the first load finishes.
        /// </summary>
        public T _data { get; set; }

    }
    //Lifecycle
    public partial class DataLoaderContainer<T>
    {
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
            {
                // Loader is called without a null check, so the component must receive it as a
                // parameter.
                await LoadData();
            }
        }

        public async Task ReloadData()
        {
            // Rendering before the await makes the spinner show while the new data is loading.
            _isLoading = true;
            StateHasChanged();
            await LoadData();
        }

        private async Task LoadData()
        {
            _data = await Loader();
            _isLoading = false;
            this.StateHasChanged();
            // The 1 ms delay yields so the render of the loaded content can run before the caller
            // continues.
            await Task.Delay(1);
        }

        public delegate Task<T> LoaderMethod();
    }
    public partial class DataLoaderContainer<T>
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (this._isLoading)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "style", this.LoadingStyle);
                __builder.AddAttribute(2, "class", "loading-container " + this.LoadingClass);
                __builder.OpenElement(3, "i");
                // The default FaIcon ends in a space, so the class becomes "fa fa-circle-o-notch
                // rotate-animation".
                __builder.AddAttribute(4, "class", "fa " + this.FaIcon + " rotate-animation");
                __builder.AddAttribute(5, "aria-hidden", "true");
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.AddContent(0, this.ChildContent(this._data));
            }
        }
    }

}
