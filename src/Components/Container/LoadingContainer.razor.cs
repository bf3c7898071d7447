/*
 * Shows a spinning icon while IsLoading is true and ChildContent otherwise. The parent decides
 * when loading ends by setting IsLoading.
 */
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Components.Container
{
    public partial class LoadingContainer : ComponentBase
    {
        [Parameter]
        public string FaIcon { get; set; } = "fa-circle-o-notch ";

        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public string Class { get; set; }

        /// <summary>
        /// The default is true, so content stays hidden until the parent passes false.
        /// </summary>
        [Parameter]
        public bool IsLoading { get; set; } = true;

        [Parameter]
        public EventCallback<bool> IsLoadingChanged { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }
    }
    public partial class LoadingContainer
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (this.IsLoading)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "style", this.Style);
                // Class is added after the fixed class. For example, "big" gives
                // "loading-container big".
                __builder.AddAttribute(2, "class", "loading-container " + this.Class);
                __builder.OpenElement(3, "i");
                __builder.AddAttribute(4, "class", "fa " + this.FaIcon + " rotate-animation");
                __builder.AddAttribute(5, "aria-hidden", "true");
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.AddContent(22, this.ChildContent);
            }
        }
    }
}
