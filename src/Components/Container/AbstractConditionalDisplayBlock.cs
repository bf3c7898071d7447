/*
 * Base for blocks that show a spinner until Loaded is true, and then render ChildContent only when
 * the subclass's ShowData returns true. A non-blank Error is shown as a danger alert below,
 * whether loading is finished or not.
 */
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace com.evrivo.lib.BlazorComponents.Components.Container
{
    public abstract class AbstractConditionalDisplayBlock : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected virtual bool Loaded { get; set; }

        protected string Error { get; set; }

        public abstract bool ShowData();

        /// <summary>
        /// Asks for a re-render, then waits 1 ms so the renderer gets a chance to run before the
        /// caller continues.
        /// </summary>
        public async Task Update()
        {
            StateHasChanged();
            await Task.Delay(1);
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (this.Loaded)
            {
                if (this.ShowData())
                {
                    __builder.AddContent(0, this.ChildContent);
                }
            }
            else
            {
                __builder.AddMarkupContent(1, "<div class=\"spinner-border\" role=\"status\"><span class=\"sr-only\"></span></div>");
            }

            if (!string.IsNullOrWhiteSpace(this.Error))
            {
                __builder.OpenElement(2, "span");
                __builder.AddAttribute(3, "class", "alert alert-danger");
                __builder.AddContent(4, this.Error);
                __builder.CloseElement();
            }
        }
    }
}
