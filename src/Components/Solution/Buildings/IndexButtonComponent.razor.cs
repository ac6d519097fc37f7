/*
 * Draws one index button of a building, either as a link or as a plain div. UriBuilder decides
 * which: a non-blank ControllerName wins, then AlternateURL, and with neither the result is empty,
 * so a div without href is drawn. Both variants build the class from the active state, CssClass, a
 * position class derived from ChildNumber, and "has-text" when a caption is shown. They then add
 * the icon and the caption under the same conditions. NavigateToDestination builds a confirmation
 * text from the same URL.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.Buildings;
using System.Runtime;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings;

public class IndexButtonComponent : PelvevanSolutionComponentBase
{
    [Inject] NavigationManager Navigation { get; set; }
    [Inject] private IPelvevanJsHandler jsHandler { get; set; }
    [Parameter] public BuildingEditModel BuildingEditModel { get; set; }
    [Parameter] public IndexButton IndexButton { get; set; }
    [Parameter] public int ChildNumber { get; set; }
    /// <summary>
    /// Turns the zero-based ChildNumber into a one-based class. For example, 0 gives "c1
    /// index-button".
    /// </summary>
    private string ChildClass(int child)
    {
        var childNum = child + 1;
        return $"c{childNum} index-button";
    }

    /// <summary>
    /// A caption is shown only when the building's buttons are not icon-only and this button has a
    /// non-empty UiName.
    /// </summary>
    private bool ChildHasText(IndexButton ib) =>
        !BuildingEditModel.IndexButtons.IconOnly &&
        !string.IsNullOrEmpty(ib.UiName);

    /// <summary>
    /// Whitespace-only values count as unset. For example, ControllerName "Orders" gives
    /// "yourappurl/PelvevanController/Orders" even when AlternateURL is also set.
    /// </summary>
    private string UriBuilder(IndexButton ib) {
        if (!string.IsNullOrWhiteSpace(ib.ControllerName))
        {
            return "yourappurl/PelvevanController/" + ib.ControllerName;
        }

        if (!string.IsNullOrWhiteSpace(ib.AlternateURL))
        {
            return ib.AlternateURL;
        }

        return "";
    }


    /// <summary>
    /// The tooltip falls back to an empty string when UiName is blank.
    /// </summary>
    private string TooltipStringMaker(IndexButton ib)
    {
        if (!string.IsNullOrWhiteSpace(ib.UiName))
        {
            return ib.UiName;
        }

        return "";
    }

    /// <summary>
    /// Chooses the wording by NewWindow and puts the resolved URL into the confirmation text.
    /// </summary>
    private async Task NavigateToDestination(IndexButton ib)
    {
        if (ib.NewWindow)
        {
            await jsHandler.Confirm("by clicking this icon a new tab will open to this url: " + UriBuilder(ib) +
                                    "?");
        }
        else
        {
            await jsHandler.Confirm("by clicking this icon you will be redirected to this url: " + UriBuilder(ib) +
                                    "?");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Navigation Render
        if (!string.IsNullOrEmpty(UriBuilder(IndexButton)))
        {
            // UriBuilder runs again for href, so this branch and the link target always agree.
            __builder.OpenElement(0, "a");
            // The parts are joined with spaces even when some are empty. For example, an active
            // button with CssClass "x", ChildNumber 0 and no text gives " x c1 index-button
            // href-index-button".
            __builder.AddAttribute(1, "class", (IndexButton.Active ? "" : "inactive") +
                                                                        " " + IndexButton.CssClass + " " +
                                                                        (ChildClass(ChildNumber)) + " " +
                                                                        (ChildHasText(IndexButton)
                                                                            ? "has-text"
                                                                            : "") + " href-index-button");
            __builder.AddAttribute(2, "title", TooltipStringMaker(IndexButton));
            __builder.AddAttribute(3, "href", UriBuilder(IndexButton));
            // When NewWindow is false, target is an empty string, so the link opens in the same
            // tab.
            __builder.AddAttribute(4, "target", IndexButton.NewWindow ? "_blank" : "");
            __builder.AddAttribute(5, "b-b57g03bpj7");
            if (!string.IsNullOrEmpty(IndexButton.Icon))
            {
                __builder.OpenElement(6, "i");
                __builder.AddAttribute(7, "class", IndexButton.Icon);
                __builder.AddAttribute(8, "b-b57g03bpj7");
                __builder.CloseElement();
            }

            if (ChildHasText(IndexButton))
            {
                __builder.OpenElement(9, "div");
                __builder.AddAttribute(10, "b-b57g03bpj7");
                __builder.AddContent(11, IndexButton.UiName);
                __builder.CloseElement();
            }

            __builder.CloseElement();
        }
        else
        {
            // With no URL, a div is drawn with the same classes except "href-index-button", and it
            // has no href or target.
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", (IndexButton.Active ? "" : "inactive") +
                                                                        " " + IndexButton.CssClass + " " +
                                                                        (ChildClass(ChildNumber)) + " " +
                                                                        (ChildHasText(IndexButton)
                                                                            ? "has-text"
                                                                            : ""));
            __builder.AddAttribute(14, "title", TooltipStringMaker(IndexButton));
            __builder.AddAttribute(15, "b-b57g03bpj7");
            if (!string.IsNullOrEmpty(IndexButton.Icon))
            {
                __builder.OpenElement(16, "i");
                __builder.AddAttribute(17, "class", IndexButton.Icon);
                __builder.AddAttribute(18, "b-b57g03bpj7");
                __builder.CloseElement();
            }

            if (ChildHasText(IndexButton))
            {
                __builder.OpenElement(19, "div");
                __builder.AddAttribute(20, "b-b57g03bpj7");
                __builder.AddContent(21, IndexButton.UiName);
                __builder.CloseElement();
            }

            __builder.CloseElement();
        }
    }
}
