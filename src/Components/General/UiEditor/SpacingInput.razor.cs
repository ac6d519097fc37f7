/*
 * Edits a Spacing as five SizingInput controls laid out in a cross: Top above, Left, All and Right
 * in a middle row, and Bottom below. Each control writes straight into its own Sizing inside the
 * shared Spacing. Every change runs OnSpacingChange, which re-renders this component and then
 * passes the same Spacing to SpacingChanged. While All holds a non-zero value, the four side
 * inputs are disabled and only All can be edited.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor;
using Pelvevan.Models.Template;

namespace Pelvevan.Blazor.Editor.Components.General.UiEditor;

public class SpacingInput : PelvevanSolutionComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "spacing-container");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-center");
        builder.AddMarkupContent(4, "<label>Top</label>");
        builder.OpenComponent<SizingInput>(5);
        // The sides stay editable only while All is zero. For example, setting All to 8 disables
        // Top, Left, Right and Bottom, and setting it back to 0 enables them again after the next
        // render.
        builder.AddComponentParameter(6, "Disable", Spacing.All.Value != 0);
        builder.AddComponentParameter(7, "CssClass", "size-xs");
        builder.AddComponentParameter(8, "OnSizingChange", EventCallback.Factory.Create<Sizing>(this, OnSpacingChange));
        builder.AddComponentParameter(9, "Sizing", Spacing.Top);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex justify-content-between h-100");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex-center");
        builder.AddMarkupContent(14, "<label>Left</label>");
        builder.OpenComponent<SizingInput>(15);
        builder.AddComponentParameter(16, "Disable", Spacing.All.Value != 0);
        builder.AddComponentParameter(17, "CssClass", "size-xs");
        builder.AddComponentParameter(18, "OnSizingChange", EventCallback.Factory.Create<Sizing>(this, OnSpacingChange));
        builder.AddComponentParameter(19, "Sizing", Spacing.Left);
        // Left and Right stack the number above the unit so they fit in the narrow side columns.
        builder.AddComponentParameter(20, "Vertical", true);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "flex-center w-100");
        builder.AddAttribute(23, "style", "border: 1px solid #e8e8e8; margin: 0 4px; border-radius: 5px;");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "d-flex flex-column align-items-center justify-content-center h-100");
        builder.AddMarkupContent(26, "<label>All</label>");
        // All gets no Disable value, so it stays editable and always controls whether the sides
        // are locked.
        builder.OpenComponent<SizingInput>(27);
        builder.AddComponentParameter(28, "Sizing", Spacing.All);
        builder.AddComponentParameter(29, "CssClass", "size-xs");
        builder.AddComponentParameter(30, "OnSizingChange", EventCallback.Factory.Create<Sizing>(this, OnSpacingChange));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "flex-center");
        builder.AddMarkupContent(33, "<label>Right</label>");
        builder.OpenComponent<SizingInput>(34);
        builder.AddComponentParameter(35, "Disable", Spacing.All.Value != 0);
        builder.AddComponentParameter(36, "CssClass", "size-xs");
        builder.AddComponentParameter(37, "OnSizingChange", EventCallback.Factory.Create<Sizing>(this, OnSpacingChange));
        builder.AddComponentParameter(38, "Sizing", Spacing.Right);
        builder.AddComponentParameter(39, "Vertical", true);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex-center");
        builder.AddMarkupContent(42, "<label>Bottom</label>");
        builder.OpenComponent<SizingInput>(43);
        builder.AddComponentParameter(44, "Disable", Spacing.All.Value != 0);
        builder.AddComponentParameter(45, "CssClass", "size-xs");
        builder.AddComponentParameter(46, "OnSizingChange", EventCallback.Factory.Create<Sizing>(this, OnSpacingChange));
        builder.AddComponentParameter(47, "Sizing", Spacing.Bottom);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Spacing and all five of its Sizing members are read with no null check, so the parent must
    /// supply all of them.
    /// </summary>
    [Parameter]
    public Spacing Spacing { get; set; }

    [Parameter]
    public EventCallback<Spacing> SpacingChanged { get; set; }

    /// <summary>
    /// Re-rendering first recomputes each side's Disable from the new All value. Then the parent
    /// gets the same Spacing object that the children already changed in place.
    /// </summary>
    async Task OnSpacingChange()
    {
        await InvokeAsync(StateHasChanged);        
        await SpacingChanged.InvokeAsync(Spacing);
    }
}
