/*
 * A collapsible section. Clicking the title row flips IsOpen and reports the new value through
 * IsOpenChanged, which allows two-way binding. The caret turns 90 degrees while the section is
 * open, and ChildContent is rendered only while it is open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace com.evrivo.lib.BlazorComponents.Components.Container
{
    public partial class Details : ComponentBase
    {
        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Summary { get; set; }

        [Parameter]
        public bool IsOpen { get; set; }

        [Parameter]
        public EventCallback<bool> IsOpenChanged { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }
    }
    public partial class Details
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", this.Style);
            __builder.AddAttribute(2, "class", this.Class);
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "details-title-container");
            __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // The component flips its own copy of the parameter. If a parent does not bind
                // IsOpen and re-renders, it passes its own value again, which replaces the toggle.
                this.IsOpen = !this.IsOpen;
                this.IsOpenChanged.InvokeAsync(this.IsOpen);
            }));
            __builder.OpenElement(6, "i");
            __builder.AddAttribute(8, "class", "fa fa-caret-right details-icon");
            // Produces "transform: rotate(90deg);" when open and "transform: rotate(0)" when
            // closed.
            __builder.AddAttribute(9, "style", $"transform: {(this.IsOpen ? "rotate(90deg);" : "rotate(0)")}");
            __builder.AddAttribute(10, "aria-hidden", "true");
            __builder.CloseElement();
            __builder.AddContent(18, "\n        ");
            __builder.OpenElement(19, "label");
            __builder.AddAttribute(20, "class", "details-title");
            // Summary also goes into the title attribute, so a truncated title can still be read
            // in full on hover.
            __builder.AddAttribute(21, "title", this.Summary);
            __builder.AddContent(30, this.Summary);
            __builder.CloseElement();
            __builder.CloseElement();
            // When the section is closed its content leaves the render tree, so child components
            // are disposed and built again on the next open.
            if (this.IsOpen)
            {
                __builder.AddContent(50, this.ChildContent);
            }
            __builder.CloseElement(); // div
        }
    }

}
