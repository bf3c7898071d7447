/*
 * A conditional block that always counts as loaded and shows its content when ShowDataCondition
 * returns true, which the default delegate never does.
 */
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Components.Container
{
    public class ConditionalDisplayBlock : AbstractConditionalDisplayBlock
    {
        [Parameter]
        public ShowDataConditionDelegate ShowDataCondition { get; set; } = () => false;

        protected override bool Loaded
        {
            get => true;
        }

        public override bool ShowData() => this.ShowDataCondition();

        public delegate bool ShowDataConditionDelegate();
    }
}
