/*
 * A labelled wrapper for a form field. An outer div holds a label showing Name and a content div
 * holding ChildContent. Each of the three parts has its own class and style parameters, and the
 * classes have defaults.
 */
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Components.Container
{
    public partial class InputContainer : ComponentBase
    {
        /// <summary>
        /// Setting Class, ClassName or ClassContent replaces the default class name rather than
        /// adding to it.
        /// </summary>
        [Parameter]
        public string Class { get; set; } = "input-container";

        [Parameter]
        public string ClassName { get; set; } = "input-container-name";

        [Parameter]
        public string ClassContent { get; set; } = "input-container-content";

        [Parameter]
        public string Name { get; set; }

        /// <summary>
        /// With Obligatoire true, a Name of "Email" is shown as "Email *", and a null Name is shown
        /// as " *".
        /// </summary>
        private string _name { get => Obligatoire ? $"{Name} *" : Name; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool Obligatoire { get; set; }

        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public string StyleName { get; set; }

        [Parameter]
        public string StyleContent { get; set; }

    }
    public partial class InputContainer
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", this.Class);
            __builder.AddAttribute(2, "style", this.Style);
            __builder.OpenElement(3, "label");
            __builder.AddAttribute(4, "class", this.ClassName);
            __builder.AddAttribute(5, "style", this.StyleName);
            __builder.AddContent(6, this._name);
            __builder.CloseElement();
            // Whitespace between the label and the content div, as the markup would produce.
            __builder.AddMarkupContent(7, "\n\t");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", this.ClassContent);
            __builder.AddAttribute(10, "style", this.StyleContent);
            __builder.AddContent(11, this.ChildContent);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
