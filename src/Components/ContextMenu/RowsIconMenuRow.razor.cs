/*
 * Renders one row of a nested icon menu from a RowsIconMenuContent. A row with no sub-content is a
 * plain clickable span with an optional icon and a label. A row with sub-content is wrapped in a
 * ContextMenu that renders one child RowsIconMenuRow per sub-item. Each child's reference is
 * collected in _rows. When one child's submenu shows, the other children's submenus are hidden,
 * and hiding a row first hides all of its descendants.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;
using System.Linq;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu
{
    public partial class RowsIconMenuRow : ComponentBase
    {
        [Parameter]
        public string StyleMenu { get; set; }

        [Parameter]
        public RowsIconMenuContent Content { get; set; } = new RowsIconMenuContent();

        [Parameter]
        public EventCallback OnShow { get; set; }

        [Parameter]
        public int TriggerDelay { get; set; }

        [Parameter]
        public bool PositionMenuAuto { get; set; }

        /// <summary>
        /// Captured only when the row has sub-content. For a leaf row it stays null, and Hide then
        /// does nothing.
        /// </summary>
        private ContextMenu _contextMenu;

        /// <summary>
        /// A write-only property that serves as the target of the reference capture for child rows.
        /// Each capture adds the child to _rows, and nothing here ever removes one.
        /// </summary>
        private RowsIconMenuRow _row { set => _rows.Add(value); }
        private List<RowsIconMenuRow> _rows = new List<RowsIconMenuRow>() { };
    }
    public partial class RowsIconMenuRow
    {
        /// <summary>
        /// Hides all collected children whose Content.Id differs from Id, all at the same time. For
        /// children "a", "b" and "c", HideAll("b") hides a and c. The default "" hides all of them
        /// unless a child's Id is "".
        /// </summary>
        private async Task HideAll(string Id = "")
            => await Task.WhenAll(_rows.Where(r => r.Content.Id != Id).Select(r => r.Hide()));

        /// <summary>
        /// Works depth-first. It hides the child rows, which hide their own children in turn, and
        /// then closes this row's own menu.
        /// </summary>
        public async Task Hide()
        {
            if (_contextMenu == null)
            {
                return;
            }
            await HideAll();
            await _contextMenu.HideAndCancelDelay();
        }
    }
    public partial class RowsIconMenuRow
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sub-content decides which form the row takes: a ContextMenu with a submenu, or the
            // plain span further down.
            if (this.Content.SubContent.Any())
            {
                __builder.OpenComponent<ContextMenu>(0);
                __builder.AddComponentParameter(1, "VerticalReferentiel", VReferentiel.Top);
                __builder.AddComponentParameter(2, "HorizontalReferentiel", HReferentiel.Right);
                __builder.AddComponentParameter(3, "VertialOrientation", VOrientation.South);
                __builder.AddComponentParameter(4, "HorizontalOrientation", HOrientation.East);
                __builder.AddComponentParameter(5, "Trigger", ETrigger.Over);
                __builder.AddComponentParameter(6, "CloseTrigger", new HashSet<ECloseTrigger>() { ECloseTrigger.ClickOut });
                // The parent row's OnShow reaches the ContextMenu, so the parent learns when this
                // row's submenu opens and can hide its siblings.
                __builder.AddComponentParameter(7, "OnShow", EventCallback.Factory.Create(this, this.OnShow));
                __builder.AddComponentParameter(8, "Style", "width: 100%");
                __builder.AddComponentParameter(9, "TriggerDelay", this.TriggerDelay);
                __builder.AddComponentParameter(10, "PositionMenuAuto", this.PositionMenuAuto);
                __builder.AddAttribute(11, "Context", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenElement(12, "span");
                    // Clicking runs Content.OnClick if one is set; a null OnClick does nothing.
                    __builder2.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.Content.OnClick?.Invoke()));
                    __builder2.AddAttribute(14, "class", "context-menu-item " + this.Content.Class);
                    __builder2.AddAttribute(15, "style", this.Content.Style);
                    __builder2.AddAttribute(16, "title", this.Content.Label);
                    // BlankSpace renders an empty icon box, an empty string renders no icon, and
                    // any other value is used as the image src.
                    if (this.Content.Icon == RowsIconMenuContent.BlankSpace)
                    {
                        __builder2.AddMarkupContent(17, "<div class=\"context-menu-icon\"></div>");
                    }
                    else if (this.Content.Icon != "")
                    {
                        __builder2.OpenElement(18, "img");
                        __builder2.AddAttribute(19, "class", "context-menu-icon");
                        __builder2.AddAttribute(20, "src", this.Content.Icon);
                        __builder2.AddAttribute(21, "alt");
                        __builder2.CloseElement();
                    }
                    __builder2.OpenElement(22, "span");
                    __builder2.AddAttribute(23, "class", "context-menu-label");
                    __builder2.AddContent(24, this.Content.Label);
                    __builder2.CloseElement();
                    // The chevron appears only on rows that open a submenu.
                    __builder2.AddMarkupContent(25, "\n                <i class=\"fa fa-chevron-right\"></i>");
                    __builder2.CloseElement();
                }));
                __builder.AddAttribute(26, "Menu", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenElement(27, "div");
                    __builder2.AddAttribute(28, "style", this.StyleMenu);
                    // Each child row inherits StyleMenu, TriggerDelay and PositionMenuAuto from
                    // this row.
                    foreach (var subContent in this.Content.SubContent)
                    {
                        __builder2.OpenComponent<RowsIconMenuRow>(29);
                        __builder2.AddComponentParameter(30, "Content", subContent);
                        __builder2.AddComponentParameter(31, "StyleMenu", this.StyleMenu);
                        // foreach gives each lambda its own subContent, so each child's showing
                        // hides every sibling except that child.
                        __builder2.AddComponentParameter(32, "OnShow", EventCallback.Factory.Create(this, () => this.HideAll(subContent.Id)));
                        __builder2.AddComponentParameter(33, "TriggerDelay", this.TriggerDelay);
                        __builder2.AddComponentParameter(34, "PositionMenuAuto", this.PositionMenuAuto);
                        __builder2.AddComponentReferenceCapture(35, (object __value) => this._row = (RowsIconMenuRow)__value);
                        __builder2.CloseComponent();
                    }
                    __builder2.CloseElement();
                }));
                __builder.AddComponentReferenceCapture(36, (object __value) => this._contextMenu = (ContextMenu)__value);
                __builder.CloseComponent();
                // Returning here keeps the plain leaf markup below from also being rendered.
                return;
            }

            // A leaf row uses the same markup as the trigger of a submenu row, without the chevron
            // or the ContextMenu.
            __builder.OpenElement(37, "span");
            __builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.Content.OnClick?.Invoke()));
            __builder.AddAttribute(39, "class", "context-menu-item " + this.Content.Class);
            __builder.AddAttribute(40, "style", this.Content.Style);
            __builder.AddAttribute(41, "title", this.Content.Label);
            if (this.Content.Icon == RowsIconMenuContent.BlankSpace)
            {
                __builder.AddMarkupContent(42, "<div class=\"context-menu-icon\"></div>");
            }
            else if (this.Content.Icon != "")
            {
                __builder.OpenElement(43, "img");
                __builder.AddAttribute(44, "class", "context-menu-icon");
                __builder.AddAttribute(45, "src", this.Content.Icon);
                __builder.AddAttribute(46, "alt");
                __builder.CloseElement();
            }
            __builder.OpenElement(47, "span");
            __builder.AddAttribute(48, "class", "context-menu-label");
            __builder.AddContent(49, this.Content.Label);
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
