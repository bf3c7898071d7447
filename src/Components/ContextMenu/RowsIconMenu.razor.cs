using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu;

/// <summary>
/// Describes one row: icon, label, styling, nested SubContent rows and a click delegate. Id is a
/// fresh GUID per instance and tells rows apart when rows are hidden.
/// </summary>
public class RowsIconMenuContent
{
    public static readonly string BlankSpace = "rzjMmkKtXAxTgszGpB9hGf4eTP9w8iVA";
    internal string Id {get; set;} = Guid.NewGuid().ToString();
    public string Icon { get; set; } = "";
    public string? Style { get; set; }
    public string? Class { get; set; }
    public string? Label { get; set; }
    public List<RowsIconMenuContent> SubContent {get; set;} = new List<RowsIconMenuContent>();
    public delegate void OnclickMethodType();
    public OnclickMethodType? OnClick {get; set;}
}
/// <summary>
/// Renders an IconMenu whose body is a div holding one RowsIconMenuRow per Content item. When a row
/// reports OnShow, HideAll hides every other captured row, so only that row stays open. Row
/// references are gathered into _rows through reference capture.
/// </summary>
public class RowsIconMenu : AContextMenu
{
    [Parameter] public string? Style {get; set;}
    [Parameter] public string? Class {get; set;}
    /// <summary>
    /// The same style goes on the outer menu div and is passed to every row.
    /// </summary>
    [Parameter] public string StyleMenu {get; set;} = "background-color: white; border: 1px solid #a8a8a8";
    [Parameter] public string? FaIcon {get; set;}
    [Parameter] public List<RowsIconMenuContent> Content { get; set; } = new();
    /// <summary>
    /// Write-only: each assignment from a row's reference capture appends the row to _rows rather
    /// than replacing a value.
    /// </summary>
    private RowsIconMenuRow Row {
        set{
            _rows.Add(value);
        }
    }
    /// <summary>
    /// With the default empty Id, no row matches, because every Id is a GUID, so all rows are
    /// hidden. With a row's Id, every row except that one is hidden. All Hide calls are started and
    /// then awaited together.
    /// </summary>
    private async Task HideAll(string Id = "")
    {
        await Task.WhenAll(_rows.Where(r => r.Content.Id != Id).Select(r => r.Hide()));
    }
    private readonly List<RowsIconMenuRow> _rows =new();
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IconMenu>(0);
        builder.AddComponentParameter(1, "FaIcon", FaIcon);
        builder.AddComponentParameter(2, "HorizontalReferentiel", HorizontalReferentiel);
        builder.AddComponentParameter(3, "VerticalReferentiel", VerticalReferentiel);
        builder.AddComponentParameter(4, "VertialOrientation", VertialOrientation);
        builder.AddComponentParameter(5, "HorizontalOrientation", HorizontalOrientation);
        builder.AddComponentParameter(6, "Style", Style);
        builder.AddComponentParameter(7, "Class", Class);
        builder.AddComponentParameter(8, "Trigger", Trigger);
        builder.AddComponentParameter(9, "CloseTrigger", CloseTrigger);
        builder.AddComponentParameter(10, "OnShow", EventCallback.Factory.Create(this, OnShow));
        builder.AddComponentParameter(11, "OnHide", EventCallback.Factory.Create(this, OnHide));
        builder.AddComponentParameter(12, "TriggerDelay", TriggerDelay);
        builder.AddComponentParameter(13, "PositionMenuAuto", PositionMenuAuto);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(menuBuilder =>
        {
            menuBuilder.OpenElement(15, "div");
            menuBuilder.AddAttribute(16, "style", StyleMenu);
            foreach (RowsIconMenuContent content in Content)
            {
                menuBuilder.OpenComponent<RowsIconMenuRow>(17);
                menuBuilder.AddComponentParameter(18, "Content", content);
                menuBuilder.AddComponentParameter(19, "StyleMenu", StyleMenu);
                // The foreach variable is a new variable on each pass, so each lambda passes its
                // own row's Id to HideAll.
                menuBuilder.AddComponentParameter(20, "OnShow", EventCallback.Factory.Create(this, () => HideAll(content.Id)));
                menuBuilder.AddComponentParameter(21, "TriggerDelay", TriggerDelay);
                menuBuilder.AddComponentParameter(22, "PositionMenuAuto", PositionMenuAuto);
                menuBuilder.AddComponentReferenceCapture(23, value => Row = (RowsIconMenuRow)value);
                menuBuilder.CloseComponent();
            }
            menuBuilder.CloseElement();
        }));
        // Keeps the rendered IconMenu instance in the inherited ContextMenu member.
        builder.AddComponentReferenceCapture(24, value => ContextMenu = (IconMenu)value);
        builder.CloseComponent();
    }
}
